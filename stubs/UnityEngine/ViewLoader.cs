// Stand-in for the Unity engine: builds a prefab from a view file, a JSON tree of objects
// {name, active, components: {Type: {field: value}}, children}; Type: [{...}, {...}] gives an object several of one type.
// A string given to a field of an object type names a path from the view's root and binds that object, or its component
// of the field's type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class ViewLoader
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>Builds the view as a prefab: outside the scene until it is instantiated. built gets the root before the
		/// fields are bound, so a field may name the view being built.</summary>
		public static GameObject Build(string json, Action<GameObject> built = null)
		{
			JObject rootNode = JObject.Parse(json);
			var pending = new List<(Component, JObject)>();
			GameObject root = BuildNode(rootNode, null, pending);
			built?.Invoke(root);
			foreach (var (component, fields) in pending)
				foreach (var field in fields.Properties())
					Assign(component, field.Name, field.Value, root);
			return root;
		}

		static GameObject BuildNode(JObject node, Transform parent, List<(Component, JObject)> pending)
		{
			var go = new GameObject((string)node["name"] ?? "GameObject", true);
			if (parent != null) go.transform.SetParentInternal(parent);
			if (node["active"] != null && !(bool)node["active"]) go.SetActive(false);
			if (node["layer"] != null) go.layer = (int)node["layer"];
			if (node["components"] is JObject components)
				foreach (var entry in components.Properties())
				{
					if (entry.Name == "Transform")
					{
						pending.Add((go.transform, (JObject)entry.Value));
						continue;
					}
					Type type = FrameLoop.FindType(entry.Name) ?? throw new InvalidOperationException("View names an unknown component: " + entry.Name);
					// A list gives the object several components of the type (e.g. two UIButtonMessage on one button).
					foreach (JToken one in entry.Value is JArray many ? (IEnumerable<JToken>)many : new[] { entry.Value })
					{
						Component c = go.AddComponentSilently(type);
						if (one is JObject fields) pending.Add((c, fields));
					}
				}
			if (node["children"] is JArray children)
				foreach (JToken child in children) BuildNode((JObject)child, go.transform, pending);
			return go;
		}

		static void Assign(Component target, string member, JToken value, GameObject root)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(member, Members | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(target, Convert(value, f.FieldType, root)); return; }
				PropertyInfo p = t.GetProperty(member, Members | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType, root)); return; }
			}
			throw new InvalidOperationException("View sets an unknown member " + target.GetType().Name + "." + member);
		}

		static object Convert(JToken value, Type type, GameObject root)
		{
			if (value.Type == JTokenType.Null) return null;
			if (typeof(Object).IsAssignableFrom(type) && value.Type == JTokenType.String)
				return Bind((string)value, type, root);
			if (type.IsArray && typeof(Object).IsAssignableFrom(type.GetElementType()))
			{
				var items = (JArray)value;
				Array arr = Array.CreateInstance(type.GetElementType(), items.Count);
				for (int i = 0; i < items.Count; i++) arr.SetValue(Convert(items[i], type.GetElementType(), root), i);
				return arr;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0]))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (JToken item in (JArray)value) list.Add(Convert(item, type.GetGenericArguments()[0], root));
				return list;
			}
			return value.ToObject(type);
		}

		static Object Bind(string path, Type type, GameObject root)
		{
			Transform t = path == "" || path == "." ? root.transform : root.transform.Find(path);
			if (t == null && path.StartsWith(root.name + "/")) t = root.transform.Find(path.Substring(root.name.Length + 1));
			if (t == null)
			{
				// Not a path in this view: an asset that is named only (art), or another view.
				if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return Resources.Load(path, type);
				var placeholder = (Object)Activator.CreateInstance(type, true);
				placeholder.name = path;
				return placeholder;
			}
			if (type == typeof(GameObject)) return t.gameObject;
			if (type == typeof(Transform)) return t;
			return t.gameObject.GetComponent(type) ?? throw new InvalidOperationException("View binds " + path + " but it has no " + type.Name);
		}
	}
}
