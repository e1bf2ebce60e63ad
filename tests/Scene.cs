using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a clean engine with the program's scenes registered.</summary>
public abstract class SceneTest : IDisposable
{
	protected SceneTest()
	{
		EngineHost.Echo = false;
		EngineHost.Reset(7);
		LANRIDORFlurry.Instance.Sent.Clear();
		Scenes.Register();
	}

	public void Dispose() { EngineHost.Reset(); }

	/// <summary>Loads the game scene and runs its first frame (Start, the keys, the bots).</summary>
	protected static void LoadGame()
	{
		EngineHost.LoadScene("game");
		EngineHost.Step();
	}

	protected static Transform Player { get { return PlayerMovement.Instance.transform; } }

	/// <summary>The player walks to a point and stays there for the given time.</summary>
	protected static void WalkTo(Vector3 point, float seconds = 0.1f)
	{
		Player.position = point;
		EngineHost.Run(seconds);
	}
}
