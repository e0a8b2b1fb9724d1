/*
 * Unit tests for scene components, each in a world reset by Unit.Reset or started by HostDriver.
 * Frames advances the engine in fixed 0.25 s steps, so every time in these tests is a multiple of
 * a quarter second. Near compares positions within 0.001, and At places a new object on the x-y
 * plane.
 */
using DeepThought;
using UnityEngine;
using Xunit;

public class SceneTests
{
	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			// Four frames make one second.
			Engine.Frame(0.25f);
		}
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 0.001f, "expected " + expected + " but was " + actual);
	}

	static GameObject At(string name, float x, float y)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	[Fact]
	public void CleverSceneThingTurnsTheShortWayAndGoesToItsTargetAndBack()
	{
		Unit.Reset("<data/>");
		GameObject spinner = At("spinner", 0, 0);
		// The spinner starts at 10° with a goal of 350°. The short way is 20° back through 0, not
		// 340° forward.
		spinner.transform.eulerAngles = new Vector3(0, 10, 0);
		CleverSceneThing spin = spinner.AddComponent<CleverSceneThing>();
		spin.rotation = new Vector3(0, 350, 0);
		GameObject mover = At("mover", 0, 0);
		CleverSceneThing move = mover.AddComponent<CleverSceneThing>();
		move.target = At("target", 10, 0).transform;
		move.transitionTimeReturn = 2f;
		// One frame runs first so the components have updated once before the events arrive.
		Frames(1);

		new GameSceneFacade().triggerEvent(null, "Rotate", new[] { spinner });
		new GameSceneFacade().triggerEvent(null, "Target Wait Home", new[] { mover });
		Frames(2);
		// After 0.5 s the spinner is at 0°, halfway along the short way, and the mover is halfway
		// to x = 10.
		Assert.Equal(0f, Mathf.DeltaAngle(spinner.transform.eulerAngles.y, 0f), 3);
		Near(new Vector3(5, 0, 0), mover.transform.position);
		Frames(3);
		Assert.Equal(0f, Mathf.DeltaAngle(spinner.transform.eulerAngles.y, 350f), 3);
		Near(new Vector3(10, 0, 0), mover.transform.position);
		// The mover is at the target and waiting there.
		Assert.False(move.isAtOriginalPosition);
		Frames(3);
		Near(new Vector3(10, 0, 0), mover.transform.position);
		// Ten frames, 2.5 s, cover the 2 s return leg, which ends at the start.
		Frames(10);
		Near(Vector3.zero, mover.transform.position);
		Assert.True(move.isAtOriginalPosition);
		Assert.False(move.targetTransitioning);
	}

	[Fact]
	public void CameraMotionBlendsToACameraAndBack()
	{
		Unit.Reset("<data/>");
		GameObject main = At("Main Camera", 0, 0);
		Camera camera = main.AddComponent<Camera>();
		CameraMotion motion = main.AddComponent<CameraMotion>();
		GameObject other = At("Other", 10, 0);
		Camera to = other.AddComponent<Camera>();
		to.fieldOfView = 30f;
		other.transform.rotation = Quaternion.Euler(0, 90, 0);

		// 0.9 s is not a whole number of frames: the last frame snaps to the end.
		motion.TransitionTo(to, false, 0.9f);
		Frames(2);
		Assert.True(motion.IsTransitioning());
		// Half a second in, the camera is somewhere between the two cameras.
		Assert.InRange(main.transform.position.x, 0.1f, 9.9f);
		Frames(2);
		Assert.False(motion.IsTransitioning());
		// Position, rotation and field of view all come from the target camera.
		Near(new Vector3(10, 0, 0), main.transform.position);
		Assert.True(main.transform.rotation == other.transform.rotation);
		Assert.Equal(30f, camera.fieldOfView);

		motion.TransitionBack(0.9f);
		Frames(1);
		// Going back, the rotation has not moved after the first frame.
		Assert.True(main.transform.rotation == other.transform.rotation);
		Frames(3);
		Near(Vector3.zero, main.transform.position);
		Assert.True(main.transform.rotation == Quaternion.identity);
		// 60 is the field of view a new Camera starts with.
		Assert.Equal(60f, camera.fieldOfView);

		motion.TransitionToMovingCamera(to, true, 0.9f);
		Frames(2);
		// The target camera moves during the blend, and the end point follows it.
		other.transform.position = new Vector3(0, 0, 20);
		Frames(2);
		Near(new Vector3(0, 0, 20), main.transform.position);
		Assert.True(main.transform.rotation == Quaternion.identity);

		motion.TransitionTo(Vector3.zero, 1f);
		Frames(1);
		// Switching control on one frame in leaves the camera at (0, 0, 20), not at the zero the
		// blend aimed for.
		motion.SetEnableControl(true);
		Frames(4);
		Near(new Vector3(0, 0, 20), main.transform.position);
	}

	[Fact]
	public void AnOrbitCameraWithoutATargetStaysAsItIs()
	{
		Unit.Reset("<data/>");
		OrbitCamera orbit = At("Orbit", 0, 0).AddComponent<OrbitCamera>();
		orbit.usePlayer = true;
		orbit.target = At("target", 5, 0).transform;
		// Two frames must log no exception and leave the rotation as it was.
		Assert.Equal(0, LegoApiTests.Logged("Exception", () => Frames(2)));
		Assert.True(orbit.transform.rotation == Quaternion.identity);
	}

	[Fact]
	public void ASpawnerAnswersOnlyItsListedInstancesAndRegistersWhatItSpawns()
	{
		Unit.Reset("<data><facades><gameSceneFacade type=\"GameSceneFacade\"/></facades></data>");
		PrefabReference reference = At("Ref", 0, 0).AddComponent<PrefabReference>();
		reference.prefab = At("Balloon", 0, 0);
		reference.Create();
		PrefabReferenceSpawner spawner = At("Spawner", 5, 0).AddComponent<PrefabReferenceSpawner>();
		spawner.autoSpawn = false;
		spawner.prefabReference = reference.gameObject;
		// Only the reference object is listed as a sender.
		spawner.senderList.senders.Add(reference.gameObject);
		Frames(1);
		GameSceneFacade scene = (GameSceneFacade)Unit.Item("facades.gameSceneFacade");

		// An unlisted sender gets no spawn. The reference's instance does, at the spawner's
		// position.
		scene.triggerEvent(At("Stranger", 0, 0), "Force Spawn", new[] { spawner.gameObject });
		Assert.Null(spawner.LastSpawnedObject);
		scene.triggerEvent(reference.LastInstance, "Force Spawn", new[] { spawner.gameObject });
		Near(new Vector3(5, 0, 0), spawner.LastSpawnedObject.transform.position);
		// The reference registers under its object's name.
		Assert.NotNull(scene.getGameItemReference("Ref"));
	}

	class Switch : MonoBehaviour, IController
	{
		public bool on = true;
		public void EnableController() { on = true; }
		public void DisableController() { on = false; }
		/// <summary>
		/// Both overloads of DisableController turn the switch off.
		/// </summary>
		public void DisableController(string param) { on = false; }
	}

	[Fact]
	public void ControllersAreSwitchedByTheirComponentType()
	{
		Unit.Reset("<data/>");
		GameObject withSwitch = At("withSwitch", 0, 0);
		Switch s = withSwitch.AddComponent<Switch>();
		withSwitch.AddComponent<ControllerProvider>().Controller = s;
		GameObject other = At("other", 0, 0);
		// This one is made with new and never added to an object; only the provider holds it.
		Switch o = new Switch();
		other.AddComponent<ControllerProvider>().Controller = o;
		// Only the Switch added as a component is turned off.
		ControllerManager.DisableAll(typeof(Switch));
		Assert.False(s.on);
		Assert.True(o.on);
	}

	[Fact]
	public void AWalkHaltsAtANodeWithACustomEventAndGoesOnFromIt()
	{
		using HostDriver d = new HostDriver();
		d.Start("phone");
		d.Run("wait 3");
		// Adds events that log their own names, so the test can see which nodes fire.
		Unit.Events("Path.a", "Path.b");
		GameItem_PathLocator[] nodes = new GameItem_PathLocator[3];
		for (int i = 0; i < 3; i++)
		{
			nodes[i] = At("node" + i, 2 * i, 0).AddComponent<GameItem_PathLocator>();
		}
		nodes[0].customEvent = "Path.a";
		nodes[1].customEvent = "Path.b";
		GameItem_PathHolder path = At("path", 0, 0).AddComponent<GameItem_PathHolder>();
		path.nodes = nodes;
		GameItem_Avatar worker = Facades<SalonControllerFacade>.Instance.WorkerAvatar;

		worker.startNodeWalking(path);
		// Right after starting, only node 1's event is logged and the worker is not walking. Node
		// 0's event is not sent, and the walk has stopped at node 1.
		Assert.Equal(new[] { "Path.b" }, EventLog.Names);
		Assert.False(worker.isWalking);
		TreeItem next = new TreeItem();
		next.getItem("event", CreationMode.Create).Value.String = "nextWalkNode";
		// The nextWalkNode event sends the worker on to node 2.
		worker.receiveEvent(next);
		d.Run("wait 3");
		Assert.InRange(Vector3.Distance(nodes[2].transform.position, worker.transform.position), 0f, worker.hitRadius);
	}

	[Theory]
	[InlineData(AIWrapMode.None, 2f, 0f, 2f, 0f)]
	[InlineData(AIWrapMode.PingPong, 1f, 1f, 0f, 0f)]
	[InlineData(AIWrapMode.Loop, 0f, 0f, 1f, 1f)]
	public void PathFollowerWrapsAtTheEnd(AIWrapMode mode, float x4, float y4, float x5, float y5)
	{
		Unit.Reset("<data/>");
		GameItem_PathNode[] nodes = new GameItem_PathNode[3];
		for (int i = 0; i < 3; i++)
		{
			// Nodes at (0,0), (1,1) and (2,0), linked both ways.
			nodes[i] = At("node" + i, i, i == 1 ? 1 : 0).AddComponent<GameItem_PathNode>();
		}
		nodes[0].Next = nodes[1];
		nodes[1].Prev = nodes[0];
		nodes[1].Next = nodes[2];
		nodes[2].Prev = nodes[1];
		PathFollower follower = At("walker", 0, 0).AddComponent<PathFollower>();
		// Speed 100 reaches the next node within one frame.
		follower.speed = 100f;
		follower.wrapMode = mode;

		// One node a frame: node 0, 1, 2, then the wrap.
		follower.Follow(nodes[0], false);
		Frames(4);
		// For each mode: None stays at node 2; PingPong turns back to node 1, then node 0; Loop
		// jumps to node 0, then node 1.
		Near(new Vector3(x4, y4, 0), follower.transform.position);
		Frames(1);
		Near(new Vector3(x5, y5, 0), follower.transform.position);
	}
}
