using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.Advertisements;
using Prime31;
using Xunit;

// The stand-in's state is static.
[assembly: CollectionBehavior(DisableTestParallelization=true)]

// Each test builds level1 with the example's scene code and drives it with the host's events.
public class GameTests {
	/// <summary>
	/// xUnit makes a new instance for every test, so this runs before each one; the load comes last
	/// so that the build and the first frames see the reset values.
	/// </summary>
	public GameTests() {
		GameVars.isLoggedIn=false;
		GameVars.timesFailed=0;
		PlayerPrefs.ints.Clear();
		Advertisement.shown.Clear();
		Advertisement.result=ShowResult.Finished;
		AdMobAndroid.ready=false;
		AdMobAndroid.shown=0;
		Social.Active=new Local();
		Input.touches=new Touch[0];
		Time.timeScale=1;
		Level.Load("level1");
	}

	static void Do(params string[] events) { foreach(string e in events) Level.Event(e); }
	/// <summary>
	/// Unlike GameObject.Find, this also finds inactive objects, so a test can check activeSelf on
	/// hidden ones.
	/// </summary>
	static GameObject Find(string name) { return GameObject.all.Find(o => o.name==name); }
	static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }
	static DriveScript Drive { get { return Get<DriveScript>("truck"); } }
	static string Played(string name) { return Get<Animation>(name).played; }
	// The last animation event of the unload chain.
	static void Finish() { Find("trailerBack").SendMessage("back2CloseAnim"); }
	/// <summary>
	/// Only active buttons are found, and All is true when there are none.
	/// </summary>
	static bool ButtonsOn(bool on) { return GameObject.FindGameObjectsWithTag("controlButton").All(b => b.GetComponent<Button>().interactable==on); }

	[Fact]
	public void PedalsDriveForwardAndInReverseAndTheBrakeHoldsEveryWheel() {
		// Two frames; 400 is maxTorque times a gas input of 1.
		Do("click gasPedalDown", "run 0.04");
		Assert.All(Drive.rearWheels, w => Assert.Equal(400, w.motorTorque));
		Do("click transmissionControlClick", "click gasPedalDown", "run 0.04");
		Assert.Equal("reverse", Get<Image>("btn_transmission").sprite.name);
		Assert.All(Drive.rearWheels, w => Assert.Equal(-400, w.motorTorque));
		Do("click brakePedalDown", "run 0.04");
		// FixedUpdate sets motorTorque to gasInput times 400 even while braking, so the zero
		// expects the brake click to clear the gas as well.
		Assert.All(Drive.frontWheels.Concat(Drive.rearWheels), w => Assert.Equal((0, 2000), (w.motorTorque, w.brakeTorque)));
	}

	[Fact]
	public void AFingerTurningTheWheelSteersAndLetGoItSpringsBack() {
		// Relative to the wheel's centre at (200, 200), the finger moves from one unit right to
		// one unit below, a quarter turn, and 0.25 is that quarter of a full turn.
		Do("touch 300 200", "run 0.2", "touch 200 100", "run 0.1");
		Assert.Equal(0.25f, Drive.steeringInput);
		// 8.75 is the steering input of 0.25 times maxSteerAngle 35.
		Assert.Equal(0.25f*35, Drive.frontWheels[1].steerAngle);
		Assert.Equal(Quaternion.Euler(0, 90, 0), Get<Transform>("cabWheel").localRotation);
		// A bare touch lifts the finger, and two seconds give the wheel time to return to centre.
		Do("touch", "run 2");
		Assert.Equal(0, Drive.frontWheels[0].steerAngle);
	}

	[Fact]
	public void SteeringCrossesZeroTheShortWayAndStopsAtMaxRotation() {
		var steering=Get<TouchSteering>("steeringWheel");
		// Points 0.1 unit left and right of the spot one unit straight above the centre span
		// 2·atan(0.1) ≈ 11.4°, and 11.4/360 ≈ 0.032 lies in the expected range.
		Do("touch 190 300", "run 0.2", "touch 210 300", "run 0.1");
		Assert.InRange(steering.normalizedTurn, 0.03f, 0.033f);
		Do("touch 190 300", "run 0.1");
		Assert.InRange(steering.normalizedTurn, -0.001f, 0.001f);
		steering.MAX_ROTATION=90;
		// Two quarter turns make 180° with the limit set at 90°; the expected 0.25 is 90° as a
		// share of a full turn.
		Do("touch 300 200", "run 0.1", "touch 200 100", "run 0.1", "touch 100 200", "run 0.1");
		Assert.Equal(0.25f, steering.normalizedTurn);
	}

	[Fact]
	public void TouchesAtTheCentreOrOffTheWheelDoNotSteer() {
		// (200, 200) is the centre itself, and (200, 500) lies 3 units off, beyond the collider's
		// 1.5.
		Do("touch 300 200", "run 0.2", "touch 200 200", "run 0.1", "touch 200 500", "run 0.1");
		Assert.Equal(0, Drive.steeringInput);
	}

	[Fact]
	public void WheelModelsFollowTheirColliders() {
		Do("touch 300 200", "run 0.2", "touch 200 100", "run 0.2", "rpm 100", "run 0.1");
		// The yaw of 8.75 is the front wheels' steer angle from the quarter turn.
		Assert.Equal(Quaternion.Euler(48, 8.75f, 0), Get<Transform>("FlCModel").rotation);
		Assert.Equal(Quaternion.Euler(48, 0, 180), Get<Transform>("RlCTModel").rotation);
		Assert.Equal(Quaternion.Euler(48, 0, 0), Get<Transform>("RrCTModel").rotation);
		Assert.Equal(Quaternion.identity, Get<Transform>("wheelBoard").rotation);
	}

	[Fact]
	public void ATrailerContactHitchesTheTrailerOnce() {
		Do("enter Trailer", "run 0.5");
		CharacterJoint joint=Get<CharacterJoint>("hitch");
		Assert.Same(Get<Rigidbody>("trailer"), joint.connectedBody);
		Assert.Equal((177, 177), (joint.swing1Limit.limit, joint.swing2Limit.limit));
		Assert.False(Get<Rigidbody>("trailer").isKinematic);
		Assert.False(Find("support").activeSelf);
		Assert.Null(Find("truckPlace"));
		Assert.Same(Find("trailer").transform, Get<Transform>("midPoint").parent);
		var follow=Get<cameraRotation>("Main Camera");
		Assert.Equal((13, 13, 16), (follow.distance, follow.min, follow.max));
		Assert.Equal(1, Get<AudioSource>("hitch").played);
		// Once the hitch's sound source is gone, a second Trailer contact must not add another
		// joint.
		Do("run 0.5", "enter Trailer");
		Assert.Null(Get<AudioSource>("hitch"));
		Assert.Single(Find("hitch").components.OfType<CharacterJoint>());
	}

	[Fact]
	public void TheCameraFollowsWithinItsDistanceAndStaysOnceDestroyed() {
		Get<cameraRotation>("Main Camera").distance=30;
		// Facing +x, the truck puts the camera behind it at lower x. Distance 30 is clamped to max
		// 12, and with the 20° pitch the horizontal offset is 12·cos 20° ≈ 11.3, more than 10.
		Find("truck").transform.rotation=Quaternion.Euler(0, 90, 0);
		Do("run 0.02");
		Vector3 camera=Find("Main Camera").transform.position, midPoint=Get<Transform>("midPoint").position;
		Assert.Equal(12, Vector3.Distance(camera, midPoint), 3);
		Assert.True(camera.x<midPoint.x-10);
		// After a hit, the camera is expected to stay where it was, however the truck moves.
		Do("hit wall", "run 0.02");
		Find("truck").transform.position=new Vector3(0, 0, 50);
		Do("run 0.02");
		Assert.Equal(camera, Find("Main Camera").transform.position);
	}

	[Fact]
	public void ParkingOnFourTriggersStopsTheTruckAndUnloadsToTheDoneScreen() {
		// All four trigger entries arrive before any frame runs.
		Do("click gasPedalDown", "enter ParkingTrigger", "enter ParkingTrigger", "enter ParkingTrigger", "enter ParkingTrigger", "run 0.04");
		Assert.True(Drive.stopForLoading);
		Assert.Equal((0, 2000), (Drive.rearWheels[0].motorTorque, Drive.rearWheels[0].brakeTorque));
		Assert.Equal(1, Get<AudioSource>("truck").played);
		Assert.False(Find("Main Camera").activeSelf);
		Assert.True(Find("unloadCam").activeSelf);
		Assert.Null(Get<MeshCollider>("trailerBack"));
		Do("run 2.5");
		Assert.True(Find("trailerParticle").activeSelf);
		Assert.Equal("groundPlaneAnim", Played("grassPlane"));
		Do("run 3");
		Assert.False(Find("trailerParticle").activeSelf);
		Assert.False(Find("sandPlane").activeSelf);
		Assert.Equal("doneUpAnimation", Played("hud"));
	}

	[Fact]
	public void LeavingAParkingTriggerUndoesIt() {
		// Three entries, one exit and one entry leave three of the four triggers, so the truck
		// still drives; one more entry makes four.
		Do("enter ParkingTrigger", "enter ParkingTrigger", "enter ParkingTrigger", "exit ParkingTrigger", "enter ParkingTrigger", "run 0.1");
		Assert.False(Drive.stopForLoading);
		Do("enter ParkingTrigger", "run 0.02");
		Assert.True(Drive.stopForLoading);
	}

	[Fact]
	public void FinishingUnlocksTheNextLevelKeepsTheBestTimeFreezesAndReports() {
		// 155 frames give 3.1 s, which is kept as a best time of 3.
		Do("login", "run 3.1");
		Finish();
		Assert.Equal(1, PlayerPrefs.GetInt("level2"));
		Assert.Equal(3, PlayerPrefs.GetInt("level1_time"));
		Assert.Equal("Best Time: 3 sec", Get<Text>("timeText").text);
		Assert.True(ButtonsOn(false));
		Assert.Null(Get<cameraRotation>("Main Camera"));
		Assert.Equal(1, Time.timeScale);
		// 0.5 s is the length of the HUD clips built by the host, after which time is expected to
		// be frozen.
		Do("run 0.5");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(1, AdMobAndroid.shown);
		Assert.Equal(new[] { "YOUR_LEADERBOARD_ID_LEVEL1 3", "YOUR_ACHIEVEMENT_ID_LEVEL1 100" }, Social.Active.reports);
	}

	[Fact]
	public void ABestTimeIsKeptOnlyWhenLower() {
		PlayerPrefs.SetInt("level1_time", 2);
		// A stored 2 beats 3 and stays; after the restart, a stored 5 is replaced by 3.
		Do("run 3.1");
		Finish();
		Assert.Equal(2, PlayerPrefs.GetInt("level1_time"));
		PlayerPrefs.SetInt("level1_time", 5);
		Do("click restartBtn", "run 3.1");
		Finish();
		Assert.Equal(3, PlayerPrefs.GetInt("level1_time"));
	}

	[Fact]
	public void ACollisionFailsTheLevelAndEveryThirdFailureShowsAnAdButNoHitIsIgnored() {
		// A contact tagged noHit must not fail the level, and textDown is the opening message.
		Do("run 0.1", "hit noHit", "run 1");
		Assert.Equal("textDown", Played("hud"));
		// Three failures, each followed by a restart, should show one ad and reset the count.
		for(int failure=1; failure<=3; failure++) Do("hit wall", "run 1", "click restartBtn", "run 0.1");
		Assert.Equal(new[] { "default" }, Advertisement.shown);
		Assert.Equal(0, GameVars.timesFailed);
		Do("hit wall", "run 1");
		Assert.Equal("failedUpAnimation", Played("hud"));
		Assert.Equal((0, 1), (Time.timeScale, GameVars.timesFailed));
	}

	[Fact]
	public void DoneAndFailedExcludeEachOtherAndHappenOnce() {
		// Finishing after a failure must not unlock level2, which GetInt then reads as the default
		// 0.
		Do("login", "run 0.1", "hit wall");
		Finish();
		Assert.Equal(0, PlayerPrefs.GetInt("level2"));
		Do("run 1", "click restartBtn", "run 0.1");
		Finish();
		Finish();
		Do("hit wall", "run 1");
		// The two reports are one finish's leaderboard score and achievement; the repeated finish
		// and the later hit add nothing.
		Assert.Equal(2, Social.Active.reports.Count);
		Assert.Equal(1, GameVars.timesFailed);
		Assert.Equal("doneUpAnimation", Played("hud"));
	}

	[Fact]
	public void PauseFreezesAfterTheClipAndResumeUndoesItEvenWhileThePauseStillPends() {
		Do("run 0.1", "click pauseBtn", "click pauseBtn");
		Assert.True(AudioListener.pause && ButtonsOn(false));
		Do("run 0.5");
		Assert.Equal(0, Time.timeScale);
		Do("click pauseResumeBtn", "run 0.02");
		Assert.False(AudioListener.pause);
		Assert.True(ButtonsOn(true));
		Assert.Equal(1, Time.timeScale);
		Do("click pauseBtn", "click pauseResumeBtn", "run 1");
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void Level1OpensWithTheMessageAndCloseMessageRaisesIt() {
		Do("run 0.02");
		Assert.Equal("textDown", Played("hud"));
		Do("click closeMessage");
		Assert.Equal("textUp", Played("hud"));
	}

	[Fact]
	public void RestartMainMenuAndNextLoadTheirScenes() {
		GameObject hud=Find("hud");
		Do("run 1", "click restartBtn");
		Assert.Equal(("level1", 0), (SceneManager.GetActiveScene().name, Time.timeSinceLevelLoad));
		Assert.NotSame(hud, Find("hud"));
		Do("click nextBtn");
		Assert.Equal("level2", SceneManager.GetActiveScene().name);
		Do("click mainBtn");
		Assert.Equal("1", SceneManager.GetActiveScene().name);
		Assert.Empty(GameObject.all);
	}

	[Fact]
	public void SkippingWithAWatchedVideoUnlocksAndLoadsTheNextLevelButASkippedOneDoesNothing() {
		Advertisement.result=ShowResult.Skipped;
		Do("click skipBtn");
		// A skipped video leaves level1 loaded and level2 locked.
		Assert.Equal(("level1", 0), (SceneManager.GetActiveScene().name, PlayerPrefs.GetInt("level2")));
		Advertisement.result=ShowResult.Finished;
		Do("click skipBtn");
		Assert.Equal(("level2", 1), (SceneManager.GetActiveScene().name, PlayerPrefs.GetInt("level2")));
	}

	[Fact]
	public void TheExcavatorFinishesLoading() {
		// 250 frames cover the excavator's 5 s loading clip, whose end sends doneLoading.
		Do("run 5");
		Assert.False(Get<ParticleEmitter>("sandParticle").emit);
		Assert.False(Find("sandParticle").activeSelf || Find("bucketSand").activeSelf);
		Assert.Equal("bucketClose", Played("excavator"));
	}

	[Fact]
	public void TheCentreOfMassIsSetAtTheStart() {
		Do("run 0.02");
		// The expected value is the local position of the centerOfMass child placed by the host.
		Assert.Equal(new Vector3(0, -0.5f, 0.5f), Get<Rigidbody>("truck").centerOfMass);
	}
}
