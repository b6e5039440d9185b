using System.Linq;
using Engine;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test as a new run of the game would: nothing saved, time running, sound on.
/// </summary>
public static class Play
{
	static Play() => Scenes.Register();

	public static void Fresh()
	{
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1f;
		AudioListener.pause = false;
		GameController.driving = false;
		Host.quit = false;
	}

	/// <summary>
	/// Loads the scene and runs its first frame.
	/// </summary>
	public static void Load(string scene)
	{
		Host.Load(scene);
		Host.log.Clear();
		Host.Frame();
	}

	/// <summary>
	/// The scene's object of that name, active or not.
	/// </summary>
	public static GameObject Obj(string name) => Host.objects.First(g => g.name == name);

	public static T Get<T>(string name) => Obj(name).GetComponent<T>();
}
