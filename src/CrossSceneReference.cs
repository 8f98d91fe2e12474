using System;
using System.Collections.Generic;
using UnityEngine;

namespace Moon
{
	/// <summary>
	/// Process-wide table from id to exposed object, shared by every scene; entries persist until a
	/// registry removes them.
	/// </summary>
	public static class CrossSceneReference
	{
		private static readonly Dictionary<CrossSceneReferenceId, UnityEngine.Object> s_loadedCrossSceneObjects = new Dictionary<CrossSceneReferenceId, UnityEngine.Object>(CrossSceneReferenceId.CrossSceneReferenceIdComparer);
		
		public static void AddCrossSceneObject(CrossSceneReferenceId referenceId, UnityEngine.Object crossSceneObject)
		{
			// The indexer overwrites, so a second export with the same id replaces the first
			// instead of throwing.
			s_loadedCrossSceneObjects[referenceId] = crossSceneObject;
		}
		
		public static void RemoveCrossSceneObject(CrossSceneReferenceId referenceId)
		{
			// Removing an id that is absent does nothing.
			s_loadedCrossSceneObjects.Remove(referenceId);
		}
		
		public static bool TryGetCrossSceneReference(CrossSceneReferenceId referenceId, out UnityEngine.Object crossSceneObject)
		{
			// On a miss the out value is null and false is returned.
			return s_loadedCrossSceneObjects.TryGetValue(referenceId, out crossSceneObject);
		}
		
		public static bool IsObjectWithGuidLoaded(CrossSceneReferenceId referenceId)
		{
			return s_loadedCrossSceneObjects.ContainsKey(referenceId);
		}
	}
	
	public class CrossSceneReferenceExportData : UnityEngine.MonoBehaviour
	{
		[SerializeField]
		private CrossSceneReferenceId m_crossSceneReferenceId;
		
		[SerializeField]
		private UnityEngine.Object m_objectRef;
		
		public CrossSceneReferenceId CrossSceneReferenceId => m_crossSceneReferenceId;
		
		public UnityEngine.Object ObjectRef => m_objectRef;
	}
	
	/// <summary>
	/// Exposes the exports found on its object while it exists; the flag keeps the table from being
	/// filled or emptied twice.
	/// </summary>
	[ExecuteInEditMode]
	public class CrossSceneReferenceExportRegistry : UnityEngine.MonoBehaviour
	{
		private bool m_objectsNeedToBeRemoved;
		
		public System.Collections.Generic.List<CrossSceneReferenceExportData> ExportedObjects { get; private set; }
		
		/// <summary>
		/// Does nothing while the current list is already exposed, even if that list is stale;
		/// RefreshExposedObjects rescans first.
		/// </summary>
		public void ExposeCrossSceneObjectsIfNeeded()
		{
			if (!m_objectsNeedToBeRemoved)
			{
				foreach (var exportData in ExportedObjects)
				{
					CrossSceneReference.AddCrossSceneObject(exportData.CrossSceneReferenceId, exportData.ObjectRef);
				}
				m_objectsNeedToBeRemoved = true;
			}
		}
		
		public void RefreshExposedObjects()
		{
			// Withdraw the old list before rescanning, or ids of exports removed since then would
			// stay in the table.
			RemoveCrossSceneObjectsIfNeeded();
			ExportedObjects = new List<CrossSceneReferenceExportData>(GetComponents<CrossSceneReferenceExportData>());
			ExposeCrossSceneObjectsIfNeeded();
		}
		
		private void Awake()
		{
			RefreshExposedObjects();
		}
		
		private void OnDestroy()
		{
			RemoveCrossSceneObjectsIfNeeded();
		}
		
		public void RemoveAllCrossSceneObjects()
		{
			// Removal is by id alone, so it also drops an entry another registry set for the same
			// id.
			foreach (var exportData in ExportedObjects)
			{
				CrossSceneReference.RemoveCrossSceneObject(exportData.CrossSceneReferenceId);
			}
			m_objectsNeedToBeRemoved = false;
		}
		
		private void RemoveCrossSceneObjectsIfNeeded()
		{
			if (m_objectsNeedToBeRemoved)
			{
				RemoveAllCrossSceneObjects();
			}
		}
	}
	
	[Serializable]
	public struct CrossSceneReferenceId : IEquatable<CrossSceneReferenceId>
	{
		[SerializeField]
		private int m_sceneGuidA;
		
		[SerializeField]
		private int m_sceneGuidB;
		
		[SerializeField]
		private int m_sceneGuidC;
		
		[SerializeField]
		private int m_sceneGuidD;
		
		[SerializeField]
		private int m_objectId;
		
		private static readonly System.Collections.Generic.IEqualityComparer<CrossSceneReferenceId> CrossSceneReferenceIdComparerInstance = new CrossSceneReferenceIdEqualityComparer();
		
		public int ObjectId => m_objectId;
		
		public bool IsFromSameScene(CrossSceneReferenceId other)
		{
			return m_sceneGuidA == other.m_sceneGuidA && m_sceneGuidB == other.m_sceneGuidB && m_sceneGuidC == other.m_sceneGuidC && m_sceneGuidD == other.m_sceneGuidD;
		}
		
		/// <summary>
		/// Reads the first 32 characters as four 8-digit hex words; values above 7fffffff wrap
		/// negative, so "ffffffff" gives -1. Fewer than 32 characters throw; characters after 32
		/// are ignored.
		/// </summary>
		public CrossSceneReferenceId(string sceneGuidString, int objectId)
		{
			this = default(CrossSceneReferenceId);
			m_sceneGuidA = Convert.ToInt32(sceneGuidString.Substring(0, 8), 16);
			m_sceneGuidB = Convert.ToInt32(sceneGuidString.Substring(8, 8), 16);
			m_sceneGuidC = Convert.ToInt32(sceneGuidString.Substring(16, 8), 16);
			m_sceneGuidD = Convert.ToInt32(sceneGuidString.Substring(24, 8), 16);
			m_objectId = objectId;
		}
		
		public bool Equals(CrossSceneReferenceId other)
		{
			// Equal only when all four scene words and the object id match.
			return IsFromSameScene(other) && m_objectId == other.m_objectId;
		}
		
		public override bool Equals(object? obj)
		{
			return obj is CrossSceneReferenceId other && Equals(other);
		}
		
		public override int GetHashCode()
		{
			// HashCode.Combine is seeded per process, so these hashes must not be saved or
			// compared across runs.
			return HashCode.Combine(m_sceneGuidA, m_sceneGuidB, m_sceneGuidC, m_sceneGuidD, m_objectId);
		}
		
		public static bool operator ==(CrossSceneReferenceId left, CrossSceneReferenceId right)
		{
			return left.Equals(right);
		}
		
		public static bool operator !=(CrossSceneReferenceId left, CrossSceneReferenceId right)
		{
			return !left.Equals(right);
		}
		
		private sealed class CrossSceneReferenceIdEqualityComparer : System.Collections.Generic.IEqualityComparer<CrossSceneReferenceId>
		{
			public bool Equals(CrossSceneReferenceId x, CrossSceneReferenceId y)
			{
				return x.Equals(y);
			}
			
			public int GetHashCode(CrossSceneReferenceId obj)
			{
				return obj.GetHashCode();
			}
		}
		
		public static System.Collections.Generic.IEqualityComparer<CrossSceneReferenceId> CrossSceneReferenceIdComparer => CrossSceneReferenceIdComparerInstance;
	}
	
	public class CrossSceneReferenceImportData : UnityEngine.MonoBehaviour
	{
		[SerializeField]
		private CrossSceneReferenceId m_crossSceneReferenceId;
		
		public CrossSceneReferenceId CrossSceneReferenceId => m_crossSceneReferenceId;
	}
	
	/// <summary>
	/// Lists the imports present when Awake ran; later ones appear only after
	/// RefreshImportedObjects.
	/// </summary>
	[ExecuteInEditMode]
	public class CrossSceneReferenceImportRegistry : UnityEngine.MonoBehaviour
	{
		public System.Collections.Generic.List<CrossSceneReferenceImportData> ImportedObjects { get; private set; }
		
		private void Awake()
		{
			RefreshImportedObjects();
		}
		
		public void RefreshImportedObjects()
		{
			ImportedObjects = new List<CrossSceneReferenceImportData>(GetComponents<CrossSceneReferenceImportData>());
		}
	}
	
	public interface ICrossSceneReferenceHelper
	{
		bool AreScenesDifferent(UnityEngine.GameObject left, UnityEngine.GameObject right);
		
		T FindComponentInSceneOfTargetObject<T>(UnityEngine.GameObject gameObject) where T : UnityEngine.Component;
		
		T AddComponentToSceneRootOfTargetObject<T>(UnityEngine.GameObject gameObject) where T : UnityEngine.Component;
		
		void SaveScenes(params UnityEngine.GameObject[] gameObjects);
		
		string GetSceneName(UnityEngine.GameObject gameObject);
		
		string GetGuid(UnityEngine.GameObject gameObject);
	}
}

namespace System.Diagnostics.CodeAnalysis
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
	internal sealed class MemberNotNullAttribute : Attribute
	{
		public string[] Members { get; }
	}
	
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
	internal sealed class MemberNotNullWhenAttribute : Attribute
	{
		public bool ReturnValue { get; }
		
		public string[] Members { get; }
	}
}

namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
	internal sealed class CompilerFeatureRequiredAttribute : System.Attribute
	{
		public const string RefStructs = "RefStructs";
		
		public const string RequiredMembers = "RequiredMembers";
		
		public string FeatureName { get; }
		
		public bool IsOptional { get; set; }
	}
	
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
	internal sealed class CallerArgumentExpressionAttribute : System.Attribute
	{
		public string ParameterName { get; }
	}
}
