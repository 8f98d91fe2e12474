/*
 * Builds two mock scenes as GameObjects: the first exports Door and Lever under ids 1 and 2, and
 * the second imports ids 1 to 3. It prints what each import resolves to, destroys the export
 * registry as if the first scene had unloaded, and then prints again.
 */
using System;
using System.Reflection;
using Moon;
using UnityEngine;

const string sceneGuid = "8c9cfa26abfee488ffffffff00000001";
var firstScene = new GameObject("FirstScene");
foreach (var (objectId, name) in new[] { (1, "Door"), (2, "Lever") })
{
	var exportData = firstScene.AddComponent<CrossSceneReferenceExportData>();
	Set(exportData, "m_crossSceneReferenceId", new CrossSceneReferenceId(sceneGuid, objectId));
	Set(exportData, "m_objectRef", new GameObject(name));
}
// Added after the exports, since the tests show that a registry only sees the exports present when
// it is added.
var exportRegistry = firstScene.AddComponent<CrossSceneReferenceExportRegistry>();
var secondScene = new GameObject("SecondScene");
foreach (var objectId in new[] { 1, 2, 3 })
{
	Set(secondScene.AddComponent<CrossSceneReferenceImportData>(), "m_crossSceneReferenceId", new CrossSceneReferenceId(sceneGuid, objectId));
}
var importRegistry = secondScene.AddComponent<CrossSceneReferenceImportRegistry>();
PrintImports();
// Its OnDestroy drops its exports from the table, so every id then prints not loaded.
UnityEngine.Object.DestroyImmediate(exportRegistry);
Console.WriteLine("After the first scene unloads:");
PrintImports();

void PrintImports()
{
	foreach (var importData in importRegistry.ImportedObjects)
	{
		var loaded = CrossSceneReference.TryGetCrossSceneReference(importData.CrossSceneReferenceId, out var crossSceneObject);
		Console.WriteLine($"{importData.CrossSceneReferenceId.ObjectId}: {(loaded ? crossSceneObject.name : "not loaded")}");
	}
}

static void Set(object target, string field, object value) =>
	target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
