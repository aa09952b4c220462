// Blank placeholders for the art and references that the Unity editor would hold: what an empty
// serialized reference gets when the host builds a scene or `add`s a script.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Placeholders
    {
        /// <summary>
        /// Fills every empty serialized reference of c. GameObject fields become inactive children
        /// (panels), or separate prefabs when named like one (fx..., ...Prefab) or when prefabs is
        /// set; component fields become active children holding that component, filled in turn.
        /// </summary>
        public static void Fill(Component c, Transform under = null, bool prefabs = false, int depth = 0)
        {
            foreach (FieldInfo f in Engine.SerializedFields(c.GetType()))
            {
                object value = f.GetValue(c);
                Type type = f.FieldType;
                if (type.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()) && value == null)
                {
                    Type element = type.GetElementType();
                    int count = element == typeof(Mesh) ? 2 : 3;
                    Array items = Array.CreateInstance(element, count);
                    for (int i = 0; i < count; i++)
                        items.SetValue(Make(element, f.Name + i, c, under, prefabs, depth), i);
                    f.SetValue(c, items);
                }
                else if (typeof(UnityEngine.Object).IsAssignableFrom(type) && (UnityEngine.Object)value == null)
                    f.SetValue(c, Make(type, f.Name, c, under, prefabs, depth));
            }
        }

        static bool IsPrefabName(string name)
        {
            return name.StartsWith("fx") || name.Contains("Fx") || name.Contains("Prefab") || name.Contains("prefab");
        }

        static object Make(Type type, string name, Component owner, Transform under, bool prefabs, int depth)
        {
            string label = owner.name + "." + name;
            if (type == typeof(Material))
                return new Material(label);
            if (type == typeof(Sprite))
                return new Sprite(label);
            if (type == typeof(Mesh))
                return Triangle(label);
            if (type == typeof(UnityEngine.Object))
                return null;

            bool prefab = prefabs || IsPrefabName(name);
            GameObject go = new GameObject(name, true);
            if (!prefab)
                go.transform.SetParent(under ?? owner.transform, false);
            if (type == typeof(GameObject))
            {
                if (prefab)
                    Child<Text>(go, "Text");
                else
                    go.SetActive(false);
                return prefab ? Engine.MakeAsset(go) : go;
            }

            Component made = type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
            if (made is MonoBehaviour && !(made is Graphic) && depth < 2)
                Fill(made, null, false, depth + 1);
            if (prefab && go.transform.childCount == 0)
                Child<Text>(go, "Text");
            return prefab ? Engine.MakeAsset(made) : made;
        }

        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            GameObject go = new GameObject(name, true);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        public static Mesh Triangle(string name)
        {
            Mesh mesh = new Mesh { name = name, vertices = new[] { Vector3.zero, Vector3.up, new Vector3(1, 0, 0) } };
            mesh.SetTriangles(new[] { 0, 1, 2 }, 0);
            return mesh;
        }

        /// <summary>
        /// Sets a serialized field from text, as typed in the editor's inspector.
        /// </summary>
        public static void Set(Component c, string field, string text)
        {
            FieldInfo f = Engine.SerializedFields(c.GetType()).FirstOrDefault(x => x.Name == field);
            if (f == null)
                throw new ArgumentException(string.Format("{0} has no field {1}", c.GetType().Name, field));
            f.SetValue(c, Commands.Convert(text, f.FieldType));
        }
    }
}
