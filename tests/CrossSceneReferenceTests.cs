/*
 * Unit tests for the Moon cross-scene reference types, run against the Unity stub. They check id
 * equality and same-scene checks, the static lookup table, and the export and import registries on
 * mock scenes. Private fields are written through reflection. Each test uses its own object ids
 * because the table is static and shared across tests.
 */
using System.Reflection;
using Moon;
using UnityEngine;
using Xunit;

public class CrossSceneReferenceTests
{
	private const string SceneGuid = "0123abcdffffffff89abcdef00000000";
	
	private static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	
	/// <summary>
	/// Adds export data to the scene, with an id built from SceneGuid and objectId and a new
	/// GameObject called name as its object; callers read the id and ObjectRef back.
	/// </summary>
	private static CrossSceneReferenceExportData Export(GameObject scene, int objectId, string name)
	{
		var exportData = scene.AddComponent<CrossSceneReferenceExportData>();
		Set(exportData, "m_crossSceneReferenceId", new CrossSceneReferenceId(SceneGuid, objectId));
		Set(exportData, "m_objectRef", new GameObject(name));
		return exportData;
	}
	
	[Fact]
	public void IdsOfTheSameGuidAndObjectAreEqual()
	{
		var id = new CrossSceneReferenceId(SceneGuid, 1);
		var same = new CrossSceneReferenceId(SceneGuid, 1);
		var otherObject = new CrossSceneReferenceId(SceneGuid, 2);
		Assert.True(id == same && id.Equals((object)same) && CrossSceneReferenceId.CrossSceneReferenceIdComparer.Equals(id, same));
		Assert.Equal(id.GetHashCode(), CrossSceneReferenceId.CrossSceneReferenceIdComparer.GetHashCode(same));
		// Same-scene depends on the guid only: ids 1 and 2 share SceneGuid, while a guid differing
		// in its last digit gives false.
		Assert.True(id != otherObject && id.IsFromSameScene(otherObject));
		Assert.False(id.IsFromSameScene(new CrossSceneReferenceId("0123abcdffffffff89abcdef00000001", 1)));
	}
	
	[Fact]
	public void TableHoldsObjectsUntilRemoved()
	{
		var id = new CrossSceneReferenceId(SceneGuid, 10);
		var door = new GameObject("Door");
		Assert.False(CrossSceneReference.TryGetCrossSceneReference(id, out var missing));
		Assert.Null(missing);
		CrossSceneReference.AddCrossSceneObject(id, new GameObject("Old"));
		// An equal id made separately overwrites the Old entry, so equal ids share one entry and
		// the later add wins.
		CrossSceneReference.AddCrossSceneObject(new CrossSceneReferenceId(SceneGuid, 10), door);
		Assert.True(CrossSceneReference.TryGetCrossSceneReference(id, out var found) && CrossSceneReference.IsObjectWithGuidLoaded(id));
		Assert.Same(door, found);
		CrossSceneReference.RemoveCrossSceneObject(id);
		Assert.False(CrossSceneReference.IsObjectWithGuidLoaded(id));
	}
	
	[Fact]
	public void ExportRegistryExposesItsExportsWhileLoaded()
	{
		var scene = new GameObject("Scene");
		var door = Export(scene, 20, "Door");
		var registry = scene.AddComponent<CrossSceneReferenceExportRegistry>();
		Assert.True(CrossSceneReference.IsObjectWithGuidLoaded(door.CrossSceneReferenceId));
		// An export added after the registry is only picked up by RefreshExposedObjects.
		var lever = Export(scene, 21, "Lever");
		registry.RefreshExposedObjects();
		Assert.True(CrossSceneReference.IsObjectWithGuidLoaded(door.CrossSceneReferenceId) && CrossSceneReference.IsObjectWithGuidLoaded(lever.CrossSceneReferenceId));
		// DestroyImmediate runs the registry's OnDestroy, which must drop both exports.
		UnityEngine.Object.DestroyImmediate(registry);
		Assert.False(CrossSceneReference.IsObjectWithGuidLoaded(door.CrossSceneReferenceId) || CrossSceneReference.IsObjectWithGuidLoaded(lever.CrossSceneReferenceId));
	}
	
	[Fact]
	public void ImportRegistryListsImportsThatResolveThroughAnotherScene()
	{
		var exportScene = new GameObject("ExportScene");
		var door = Export(exportScene, 30, "Door");
		exportScene.AddComponent<CrossSceneReferenceExportRegistry>();
		var importScene = new GameObject("ImportScene");
		Set(importScene.AddComponent<CrossSceneReferenceImportData>(), "m_crossSceneReferenceId", door.CrossSceneReferenceId);
		// The import registry, added after its import data, lists exactly that one entry.
		var importData = Assert.Single(importScene.AddComponent<CrossSceneReferenceImportRegistry>().ImportedObjects);
		Assert.True(CrossSceneReference.TryGetCrossSceneReference(importData.CrossSceneReferenceId, out var found));
		Assert.Same(door.ObjectRef, found);
	}
}
