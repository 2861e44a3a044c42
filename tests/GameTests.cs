using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's state is static.
[assembly: CollectionBehavior(DisableTestParallelization=true)]

public class GameTests {
	[Fact]
	public void DriveScriptTurnsGasAndBrakesIntoWheelTorques() {
		GameObject.all.Clear();
		var truck=new GameObject("truck");
		var drive=truck.AddComponent<DriveScript>();
		WheelCollider Wheel(string name) { return new GameObject(name).AddComponent<WheelCollider>(); }
		drive.frontWheels=new[] { Wheel("FlC"), Wheel("FrC") };
		drive.rearWheels=new[] { Wheel("RlC"), Wheel("RrC") };
		var wheels=drive.frontWheels.Concat(drive.rearWheels);
		drive.gasInput=1;
		Engine.Run(0.02f);
		Assert.All(drive.rearWheels, w => Assert.Equal(drive.maxTorque, w.motorTorque));
		Assert.All(drive.frontWheels, w => Assert.Equal(0, w.motorTorque));
		drive.gasInput=-1;
		Engine.Run(0.02f);
		Assert.All(drive.rearWheels, w => Assert.Equal(-drive.maxTorque, w.motorTorque));
		drive.brakeInput=true;
		Engine.Run(0.02f);
		Assert.All(wheels, w => Assert.Equal(drive.maxBrakeTorque, w.brakeTorque));
		drive.brakeInput=false;
		drive.stopForLoading=true;
		Engine.Run(0.02f);
		Assert.All(wheels, w => Assert.Equal(drive.maxBrakeTorque, w.brakeTorque));
		Assert.All(drive.rearWheels, w => Assert.Equal(0, w.motorTorque));
	}
}
