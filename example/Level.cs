// The example host: it does the engine's part for one level. It builds the level's scene in code, as the
// scene file would, joining the game's scripts to their objects, and takes the host's events on standard input.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Main is a console loop, while Load and Event are public so that tests can drive the same scene
/// without standard input.
/// </summary>
public static class Level {
	/// <summary>
	/// Printed after an unknown or empty command and after any exception, such as a missing
	/// argument (words[1] out of range) or a number float.Parse cannot read.
	/// </summary>
	const string Commands="commands: click METHOD | touch X Y | touch | rpm N | enter TAG | exit TAG | hit TAG | run SECONDS | login | show NAME";

	public static void Main(string[] args) {
		Load(args.Length>0?args[0]:"level1");
		// Reads until end of input; a failing event only prints its message and the usage, and the
		// loop goes on with the next line.
		for(string line; (line=Console.ReadLine())!=null;)
			try { Event(line); } catch(Exception e) { Console.WriteLine(e.Message+"\n"+Commands); }
	}

	// Loads a scene; each level's scene is built afresh, the main menu is not in this project.
	public static void Load(string scene) {
		// Set before LoadScene so that the build runs inside that load. The hook stays set, so
		// scenes the game's scripts load later are rebuilt too, while a name not starting with
		// "level", such as "1" from a load by index, stays empty.
		SceneManager.onLoad=name => { if(name.StartsWith("level")) Build(name); };
		SceneManager.LoadScene(scene);
	}

	public static void Event(string line) {
		// An empty line gives no words, so FirstOrDefault yields null and the switch falls through
		// to the usage.
		string[] words=line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch(words.FirstOrDefault()) {
			// GameObject.Find sees only active objects; a method name for which no hud script has
			// a public method does nothing.
			case "click": GameObject.Find("hud").SendMessage(words[1]); return;
			// With X and Y, one finger rests at that pixel; a bare "touch", or one with a single
			// number, lifts every finger.
			case "touch": Input.touches=words.Length<3?new Touch[0]:new[] { new Touch { position=new Vector2(float.Parse(words[1]), float.Parse(words[2])) } }; return;
			// Sets the same rpm on every wheel collider of every object, truck and trailer alike,
			// inactive ones included.
			case "rpm": foreach(WheelCollider wheel in GameObject.all.SelectMany(o => o.components.OfType<WheelCollider>())) wheel.rpm=float.Parse(words[1]); return;
			case "enter": Contact("OnTriggerEnter", words[1]); return;
			case "exit": Contact("OnTriggerExit", words[1]); return;
			case "hit": Contact("OnCollisionEnter", words[1]); return;
			// Rounds to whole 0.02 s frames: "run 0.5" is 25 frames.
			case "run": Engine.Run(float.Parse(words[1])); return;
			case "login": GameVars.isLoggedIn=true; return;
			case "show": Show(words[1]); return;
		}
		Console.WriteLine(Commands);
	}

	/// <summary>
	/// The other party is a new object named and tagged TAG. It is inactive, so frames skip it and
	/// it does not receive its own message, and every active object gets the contact.
	/// </summary>
	static void Contact(string message, string tag) {
		var other=new GameObject(tag) { tag=tag };
		other.SetActive(false);
		object contact=message=="OnCollisionEnter"?new Collision { gameObject=other }:other.AddComponent<Collider>();
		// ToList takes a snapshot, so handlers may create or destroy objects while the message
		// goes round.
		foreach(GameObject gameObject in GameObject.all.Where(o => o.activeSelf).ToList()) gameObject.SendMessage(message, contact);
	}

	/// <summary>
	/// Looks first for an object of that exact name, inactive ones included. Otherwise NAME must be
	/// a type in the game's assembly, whose public static fields are printed; a name matching
	/// neither throws from First, which Main reports.
	/// </summary>
	static void Show(string name) {
		GameObject gameObject=GameObject.all.Find(o => o.name==name);
		if(gameObject==null) Print(typeof(GameVars).Assembly.GetTypes().First(t => t.Name==name), null);
		else foreach(Component component in gameObject.components)
			if(component is Transform transform) Console.WriteLine("Transform.position: "+transform.position+"\nTransform.rotation: "+transform.rotation);
			else Print(component.GetType(), component);
	}

	static void Print(Type type, object instance) {
		foreach(FieldInfo field in type.GetFields(BindingFlags.Public|(instance==null?BindingFlags.Static:BindingFlags.Instance))) {
			object value=field.GetValue(instance);
			// Collections other than strings are joined with commas, so a wheel array prints as
			// "FlC, FrC", since an object's ToString is its name.
			Console.WriteLine(type.Name+"."+field.Name+": "+(value is IEnumerable list&&!(value is string)?string.Join(", ", list.Cast<object>()):value));
		}
	}

	static GameObject Place(string name, GameObject parent, float x, float y, float z) {
		var gameObject=new GameObject(name);
		// The parent is set while the local position is still zero, and the next line overwrites
		// it, so the coordinates given are relative to the parent, or to the world when parent is
		// null.
		gameObject.transform.parent=parent?.transform;
		gameObject.transform.localPosition=new Vector3(x, y, z);
		return gameObject;
	}

	// A wheel collider and its model, whose script follows it.
	static WheelCollider Wheel<T>(string name, GameObject body, float x, float z) where T : Component, new() {
		var collider=Place(name, body, x, 0, z).AddComponent<WheelCollider>();
		// T must declare a public field named CorrespondingCollider, or GetField returns null and
		// SetValue throws. The model is a sibling at the same point as its collider.
		typeof(T).GetField("CorrespondingCollider").SetValue(Place(name+"Model", body, x, 0, z).AddComponent<T>(), collider);
		return collider;
	}

	// Clips given as NAME or NAME:EVENT, the event's function sent at the clip's end; the first is the default clip.
	static Animation Clips(GameObject target, float length, params string[] clips) {
		var animation=target.AddComponent<Animation>();
		foreach(string[] clip in clips.Select(c => c.Split(':')))
			animation.clips.Add(new AnimationClip { name=clip[0], length=length, functionName=clip.ElementAtOrDefault(1) });
		// clips[0] throws when no clip is named; the default clip is only recorded, not played.
		animation.clip=animation.clips[0];
		return animation;
	}

	public static void Build(string level) {
		var hud=new GameObject("hud");
		Clips(hud, 0.5f, "textDown", "textUp", "pauseUpAnimation", "pauseDownAnimation", "doneUpAnimation", "failedUpAnimation");
		var control=hud.AddComponent<controlScript>();
		control.hudHolder=hud;
		control.reverseControl=new Sprite { name="reverse" };
		control.timeText=Place("timeText", hud, 0, 0, 0).AddComponent<Text>();
		// Tagged controlButton so that FindGameObjectsWithTag finds all three; only the
		// transmission button also gets an Image.
		foreach(string button in new[] { "btn_transmission", "btn_gas", "btn_brake" }) {
			GameObject btn=Place(button, hud, 0, 0, 0);
			btn.tag="controlButton";
			btn.AddComponent<Button>();
		}
		GameObject.Find("btn_transmission").AddComponent<Image>().sprite=new Sprite { name="forward" };

		var truck=new GameObject("truck");
		truck.AddComponent<Rigidbody>();
		truck.AddComponent<setMass>().centerOfMass=Place("centerOfMass", truck, 0, -0.5f, 0.5f).transform;
		var drive=control.vehicle=truck.AddComponent<DriveScript>();
		// i%2*2-1 gives x=-1 for even i and 1 for odd, and z is 2 for the first two and -2 after,
		// so RlC sits at (-1, 0, -2).
		WheelCollider[] wheels=new[] { "FlC", "FrC", "RlC", "RrC" }.Select((name, i) => Wheel<WheelAlignmentScript>(name, truck, i%2*2-1, i<2?2:-2)).ToArray();
		drive.frontWheels=wheels.Take(2).ToArray();
		drive.rearWheels=wheels.Skip(2).ToArray();
		drive.brakeSound=truck.AddComponent<AudioSource>();
		truck.AddComponent<hitSomething>().guiController=control;

		GameObject hitch=Place("hitch", truck, 0, 1, -3);
		hitch.AddComponent<AudioSource>().clip=new AudioClip { name="hitch" };
		var attach=control.trailerScript=hitch.AddComponent<attachTrailer>();
		GameObject trailer=Place("trailer", null, 0, 0, -9);
		trailer.AddComponent<Rigidbody>().isKinematic=true;
		attach.trailerModel=trailer.transform;
		attach.support=Place("support", trailer, 0, 0, 5);
		attach.attachPointTrailer=Place("attachPointTrailer", trailer, 0, 1, 5);
		attach.midPoint=Place("midPoint", truck, 0, 1, 0);
		attach.truckPlace=Place("truckPlace", null, 0, 0, -3);
		attach.mainCam=new GameObject("Main Camera");
		control.mainCamera=attach.mainCam.AddComponent<Camera>();
		attach.mainCam.AddComponent<cameraRotation>().target=attach.midPoint.transform;
		// Integer division pairs the six wheels: 3-i/2*3 gives z=3 for i 0 and 1, 0 for 2 and 3,
		// and -3 for 4 and 5.
		WheelCollider[] trailerWheels=new[] { "FlCT", "FrCT", "RlCT", "RrCT", "Rl2CT", "Rr2CT" }.Select((name, i) => Wheel<trailerWheelAlignment>(name, trailer, i%2*2-1, 3-i/2*3)).ToArray();
		Place("wheelBoard", trailer, 0, 0, 3).AddComponent<wheelBoardAlignment>().CorrespondingCollider=trailerWheels[0];

		GameObject back=Place("trailerBack", trailer, 0, 1, -5);
		back.AddComponent<MeshCollider>();
		// The part after each colon is the function sent to trailerBack's scripts when that 1 s
		// clip ends; back2OpenAnim comes first and so is the default clip.
		Clips(back, 1, "back2OpenAnim:back2Open", "backOpenAnim:backOpen", "unloadPlaneAnim:unloadPlaneAnim", "backCloseAnim:backCloseAnim", "back2CloseAnim:back2CloseAnim");
		var unload=back.AddComponent<animHandlerTrailer>();
		unload.trailerParticle=Place("trailerParticle", back, 0, 0, 0);
		unload.trailerParticle.SetActive(false);
		unload.grassPlaneBackObj=Place("grassPlane", back, 0, 0, -1);
		unload.grassPlaneBackObj.SetActive(false);
		Clips(unload.grassPlaneBackObj, 1, "groundPlaneAnim");
		unload.grassPlaneBackObj2=Place("sandPlane", back, 0, 1, 0);

		GameObject parking=Place("parking", null, 0, 0, -30);
		var park=control.parkingScript=unload.parkingHandler=parking.AddComponent<Parkingspace>();
		// "level1" gives "level2"; a name with no number after "level" makes int.Parse throw, and
		// the exception leaves LoadScene.
		park.nextLevelName="level"+(int.Parse(level.Substring(5))+1);
		park.controllerGui=control;
		park.vehicleHandler=drive;
		park.backAnimHandler=back;
		park.unloadCam=Place("unloadCam", parking, 5, 5, 0);
		park.unloadCam.AddComponent<Camera>();
		park.unloadCam.SetActive(false);

		// The HUD camera looks along +z; a touch at (200, 200) lands on the steering wheel's centre.
		GameObject steeringWheel=Place("steeringWheel", Place("hudCamera", null, 0, 100, 0), 2, 2, 1);
		// With the HUD camera at (0, 100, 0), the wheel sits at (2, 102, 1). A pixel ray hits
		// within 1.5 units, that is within 150 pixels of (200, 200): (300, 200) is 1 unit off and
		// hits, while (200, 500) is 3 units off and misses.
		steeringWheel.AddComponent<Collider>().radius=1.5f;
		var steering=steeringWheel.AddComponent<TouchSteering>();
		steering.camToUse=steeringWheel.transform.parent.gameObject.AddComponent<Camera>();
		steering.vehicleScript=drive;
		Place("cabWheel", truck, 0, 1.5f, 1).AddComponent<cabSteering>().wheelDegree=steering;

		GameObject excavator=Place("excavator", null, 8, 0, -9);
		var loading=excavator.AddComponent<handleAnimsT>();
		loading.excavatorAnimHolder=excavator;
		loading.sandParticleExcT=Place("sandParticle", excavator, 0, 3, 2);
		loading.sandParticleExcT.AddComponent<ParticleEmitter>();
		loading.bucketSandPlane=Place("bucketSand", excavator, 0, 3, 2);
		// loading starts at once, and after its 5 s the doneLoading event is sent to the
		// excavator's scripts.
		Clips(excavator, 5, "loading:doneLoading", "bucketClose").Play("loading");
	}
}
