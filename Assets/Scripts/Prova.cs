using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Prova : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Steps once through vibration settings 0 to 3, half a second apart, after a two-second
        // delay.
        StartCoroutine(Test());
    }

    IEnumerator Test()
    {

        yield return new WaitForSeconds(2);


        for (int i = 0; i <4; i++)
        {

            yield return VibrationManager.vibrationManager.SetVibration(i);

            yield return new WaitForSeconds(.5f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
