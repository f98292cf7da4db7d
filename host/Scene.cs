// The scene, built in code in script execution order: Unity wakes a scene's objects in this
// hierarchy order, so the managers come first, SaveHackCheck after every manager it calls, and
// the city after the garage.
using UnityEngine;

public static class Scene
{
	public static void Build(Transform root)
	{
		Menus.Build(root);
		City.Build(root);
	}
}
