using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

// ControlManager schedules main group 1 of the shipped tables (src/Resources/StreamingAssets)
// and answers where each fish is; OK2_FishPathWorker keeps that going on its own thread.
public class OK2PathTests : IDisposable
{
	GameObject m_root;
	ControlManager m_mgr;

	public OK2PathTests()
	{
		EngineReset.Clean();
		iG_cmdSender.Instance.isLocalMode = true;
		m_root = new GameObject("UI Root");
		GameObject camera = new GameObject("Camera");
		camera.transform.SetParent(m_root.transform, false);
		new GameObject("MainGroup").transform.SetParent(camera.transform, false);
		m_mgr = new GameObject("PathMgr").AddComponent<ControlManager>();
		EngineHost.RunFrame();
		m_mgr.Clear();
		m_mgr.SetMainGroup(1);
	}

	public void Dispose()
	{
		OK2_FishPathWorker.Instance.Release();
		m_mgr.Clear();
		UnityEngine.Object.DestroyImmediate(m_mgr.gameObject);
		UnityEngine.Object.DestroyImmediate(m_root);
	}

	static ControlManager.sFishStatus? Fish(ControlManager.sFishStatus[] arr, int serial)
	{
		for (int i = 0; arr[i].SerialID != -1; ++i)
			if (arr[i].SerialID == serial) return arr[i];
		return null;
	}

	static void At(ControlManager.sFishStatus[] arr, int serial, int id, float x, float y)
	{
		ControlManager.sFishStatus? f = Fish(arr, serial);
		Assert.True(f.HasValue, "fish " + serial + " missing");
		Assert.Equal(id, f.Value.ID);
		Assert.Equal(x, f.Value.Position.x, 1);
		Assert.Equal(y, f.Value.Position.y, 1);
	}

	[Fact]
	public void MainGroupPutsFishOnTheirPaths()
	{
		ControlManager.sFishStatus[] arr = new ControlManager.sFishStatus[1];
		m_mgr.GetFish(ref arr, 5f);
		// G_Small (0 s) numbers its flying fish 0-4, clowns 5-8; G_Mid (4 s) has the lantern as 27.
		At(arr, 0, 0, 0f, 160f);
		At(arr, 27, 9, -631.4f, -378.84f);
		Assert.Null(Fish(arr, 9));

		m_mgr.GetFish(ref arr, 16f);
		// Flying fish 0 has left its path; the loop's second G_Small (15 s) brings fish 9.
		Assert.Null(Fish(arr, 0));
		At(arr, 9, 0, -560f, 160f);
		At(arr, 27, 9, 123.19f, 73.92f);
		// G_Special (10 s): on the lightning line only the fish at index 2 is one; the wind line is all wind.
		Assert.Equal(2, Fish(arr, 32).Value.FishKind);
		Assert.Equal(0, Fish(arr, 31).Value.FishKind);
		Assert.Equal(3, Fish(arr, 35).Value.FishKind);
	}

	[Fact]
	public void KilledFishIsGone()
	{
		ControlManager.sFishStatus[] arr = new ControlManager.sFishStatus[1];
		Assert.True(m_mgr.SetFishDeath(1));
		Assert.False(m_mgr.SetFishDeath(999));
		m_mgr.GetFish(ref arr, 6f);
		Assert.Null(Fish(arr, 1));
		At(arr, 2, 0, -84f, 160f);
	}

	[Fact]
	public void WorkerStartsAndStops()
	{
		OK2_FishPathWorker worker = OK2_FishPathWorker.Instance;
		Assert.True(worker.Init(m_mgr));
		Assert.False(worker.Init(m_mgr));
		worker.UpdateTime(5f);
		Stopwatch sw = Stopwatch.StartNew();
		while (Fish(worker.GetData(), 0) == null && sw.ElapsedMilliseconds < 5000) Thread.Sleep(10);
		At(worker.GetData(), 0, 0, 0f, 160f);

		worker.Release();
		worker.UpdateTime(8f);
		Thread.Sleep(200);
		Assert.Equal(-1, worker.GetData()[0].SerialID);
		Assert.True(worker.Init(m_mgr));
	}
}
