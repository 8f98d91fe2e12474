using Moon;
using UnityEngine;
using Xunit;

public class CrossSceneReferenceTests
{
	private const string SceneGuid = "0123abcdffffffff89abcdef00000000";
	
	[Fact]
	public void IdsOfTheSameGuidAndObjectAreEqual()
	{
		var id = new CrossSceneReferenceId(SceneGuid, 1);
		var same = new CrossSceneReferenceId(SceneGuid, 1);
		var otherObject = new CrossSceneReferenceId(SceneGuid, 2);
		Assert.True(id == same && id.Equals((object)same) && CrossSceneReferenceId.CrossSceneReferenceIdComparer.Equals(id, same));
		Assert.Equal(id.GetHashCode(), CrossSceneReferenceId.CrossSceneReferenceIdComparer.GetHashCode(same));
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
		CrossSceneReference.AddCrossSceneObject(new CrossSceneReferenceId(SceneGuid, 10), door);
		Assert.True(CrossSceneReference.TryGetCrossSceneReference(id, out var found) && CrossSceneReference.IsObjectWithGuidLoaded(id));
		Assert.Same(door, found);
		CrossSceneReference.RemoveCrossSceneObject(id);
		Assert.False(CrossSceneReference.IsObjectWithGuidLoaded(id));
	}
}
