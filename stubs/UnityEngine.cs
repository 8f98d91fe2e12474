// A stand-in for the Unity engine, so that these scripts run outside it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		
		public static void DestroyImmediate(Object obj)
		{
			// A GameObject passed here throws on this cast, whereas Unity destroys it.
			var component = (Component)obj;
			component.gameObject.m_components.Remove(component);
			Call(component, "OnDestroy");
		}
		
		internal static void Call(Component component, string method)
		{
			// Public Awake or OnDestroy methods are skipped here, whereas Unity calls them.
			component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
		}
	}
	
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		
		public T[] GetComponents<T>()
		{
			return gameObject.m_components.OfType<T>().ToArray();
		}
	}
	
	public class MonoBehaviour : Component
	{
	}
	
	public class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		
		public GameObject(string name)
		{
			this.name = name;
		}
		
		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			m_components.Add(component);
			Call(component, "Awake");
			return component;
		}
	}
	
	public class SerializeField : Attribute
	{
	}
	
	public class ExecuteInEditMode : Attribute
	{
	}
}
