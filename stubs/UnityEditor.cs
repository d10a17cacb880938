// Plain stand-in for Unity's editor (UnityEditor), not the editor itself: only the members that
// the editor window and the example call. The host sets a window's fields as a user would link or
// type them, clicks a button by its label and has the window drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MenuItem : Attribute
    {
        public readonly string menuItem;

        public MenuItem(string itemName)
        {
            menuItem = itemName;
        }
    }

    public static class EditorApplication
    {
        /// <summary>
        /// Runs the static method that carries that menu path, as choosing it in the menu would,
        /// in the loaded assemblies that build on this one.
        /// </summary>
        public static bool ExecuteMenuItem(string menuItemPath)
        {
            string editor = typeof(MenuItem).Assembly.GetName().Name;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(assembly => assembly.GetReferencedAssemblies().Any(name => name.Name == editor)))
            {
                foreach (Type type in assembly.GetTypes())
                {
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (method.GetCustomAttribute<MenuItem>()?.menuItem == menuItemPath)
                        {
                            method.Invoke(null, null);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }

    public class EditorWindow : Object
    {
        static readonly Dictionary<Type, EditorWindow> windows = new Dictionary<Type, EditorWindow>();

        /// <summary>
        /// Makes the one window of that type, or returns it.
        /// </summary>
        public static EditorWindow GetWindow(Type windowType)
        {
            if (!windows.TryGetValue(windowType, out EditorWindow window))
            {
                window = (EditorWindow)Activator.CreateInstance(windowType);
                windows[windowType] = window;
            }
            return window;
        }

        /// <summary>
        /// Draws the window at once: its OnGUI runs.
        /// </summary>
        public void Repaint()
        {
            GetType().GetMethod("OnGUI", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
        }
    }

    public static class EditorGUILayout
    {
        public static Object ObjectField(string label, Object obj, Type objType, bool allowSceneObjects)
        {
            return obj;
        }

        public static int IntField(string label, int value)
        {
            return value;
        }
    }

    public static class PrefabUtility
    {
        /// <summary>
        /// A new object with copies of the prefab object's components.
        /// </summary>
        public static Object InstantiatePrefab(Object assetComponentOrGameObject)
        {
            return ((GameObject)assetComponentOrGameObject).Copy();
        }
    }
}
