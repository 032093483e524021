// The effect scripts where the game spawns them (or where the host's scene would hold them), and the older kar controller.
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests
{
	/// <summary>
	/// Returns the first component of type T on any host object, or null when none exists yet,
	/// which lets callers poll for spawned effects.
	/// </summary>
	static T Find<T>() where T : Component => Host.Objects.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

	static T Place<T>(Vector3 at) where T : Component
	{
		// The object gets a Renderer before the script, and the tests read the script's material
		// through it.
		var thing = new GameObject(typeof(T).Name);
		thing.AddComponent<Renderer>();
		thing.transform.position = at;
		return thing.AddComponent<T>();
	}

	/// <summary>
	/// A dot product above 0.999 means forward points at the camera to within about 2.6°.
	/// </summary>
	static bool Faces(Component c) => Vector3.Dot(c.transform.forward, (Camera.main.transform.position - c.transform.position).normalized) > 0.999f;

	// Holds K1's boost until the kar overheats and explodes; returns the explosion.
	static ScarScript Overheat(KarScene scene)
	{
		Input.SetKey(KeyCode.RightShift, true);
		// Polls for up to 400 frames and stops at the first ScarScript, which marks the explosion.
		for (int i = 0; i < 400 && Find<ScarScript>() == null; i++) scene.Frame();
		Input.SetKey(KeyCode.RightShift, false);
		return Find<ScarScript>();
	}

	[Fact]
	public void EffectsRunTheirLifecycleWhereTheGameSpawnsThem()
	{
		var scene = Game.Choose(1, PlayerKey.K1, PlayerKey.B1, PlayerKey.B2);
		CamScript.victory = 1;
		scene.cam.lifeChoice = 1;
		var line = Place<LineInitialiserScript>(Vector3.zero);
		scene.Play();
		scene.Frames(200);
		Assert.Equal(1991, line.renderer.material.renderQueue);
		var kar = CamScript.kars[0];
		var back = scene.cam.bDropInstance;
		Assert.True(back.renderer.enabled);
		// The backdrop must sit 300 units straight ahead of the camera, in camera space.
		Assert.True(Vector3.Distance(scene.cam.transform.TransformPoint(0, 0, 300), back.transform.position) < 0.01f);
		float offset = kar.selectorInst.renderer.material.GetFloat("_UVOffset");
		var circle = Place<WinnerCircleScript>(kar.transform.position);
		scene.Frames(3);
		// Three frames after placing the circle, the selector must face the camera and its UV
		// offset must have moved on.
		Assert.True(Faces(kar.selectorInst) && kar.selectorInst.renderer.material.GetFloat("_UVOffset") > offset);
		Assert.InRange(circle.transform.localScale.x, 1, 9999);

		scene.Hold(20, KeyCode.RightShift);
		scene.Frame();
		var flash = kar.boostFlashInst;
		Assert.True(flash.renderer.enabled && flash.intensity > 4 && Faces(flash));
		Assert.Equal(Quaternion.identity, kar.boostFlash.transform.rotation);
		scene.Frames(40);
		Assert.False(flash.renderer.enabled);
		// Forty frames after the boost fires, the flash is hidden and its intensity is back to 0.
		Assert.Equal(0, flash.intensity);

		var scar = Overheat(scene);
		var shock = Find<ShockScript>();
		var shroom = Find<ShroomScript>();
		var stem = Find<StemScript>();
		// The mushroom and the stem hang under the scar. After 10 frames the shock has grown and
		// dimmed, the mushroom has risen and faded, and the stem's clip is past 0.5.
		Assert.True(shroom.transform.parent == scar.transform && stem.transform.parent == scar.transform);
		float y = shroom.transform.position.y, size = shock.transform.localScale.x;
		scene.Frames(10);
		Assert.True(shock.transform.localScale.x > size && shock.renderer.material.GetFloat("_Intensity") < 1);
		Assert.True(shroom.transform.position.y > y && shroom.renderer.material.GetFloat("_Intensity") < 6 && stem.renderer.material.GetFloat("_Clip") > 0.5f);
		scene.Frames(30);
		Assert.True(shock == null);
		scene.Frames(350);
		Assert.True(shroom == null && stem == null && scar != null);
		Assert.InRange(scar.renderer.material.color.a, 0.01f, 0.99f);
		// The scar fades and is removed within 1000 frames. With B1 and B2 still playing, the
		// round and the play state stay as they were, and the circle's scale has reached 10000.
		int round = CamScript.roundNum, frames = 0;
		while (scar != null && frames++ < 1000) scene.Frame();
		Assert.True(scar == null);
		Assert.Equal(round, CamScript.roundNum);
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		Assert.Equal(10000, circle.transform.localScale.x);
	}

	[Fact]
	public void EffectsGoAtANewRoundAndWhenPlayEndsAndTheBackgroundScalesAndHides()
	{
		var scene = Game.Choose(0, PlayerKey.K1, PlayerKey.B1);
		scene.cam.roundsChoice = 1;
		var back = scene.cam.bDropInstance.renderer;
		Assert.False(back.enabled);
		scene.Play();
		scene.Frames(200);
		Screen.width = 3600;
		scene.Frame();
		// Measures the backdrop at a screen width of 3600 and then at 1440: it must give (1, 0.5)
		// and then (0.8, 1) for the X and Y scales.
		float wideX = back.material.GetFloat("_XScale"), wideY = back.material.GetFloat("_YScale");
		Screen.width = 1440;
		scene.Frame();
		Assert.Equal((1f, 0.5f), (wideX, wideY));
		Assert.Equal((0.8f, 1f), (back.material.GetFloat("_XScale"), back.material.GetFloat("_YScale")));

		var circle = Place<WinnerCircleScript>(Vector3.zero);

		var scar = Overheat(scene);
		var shroom = Find<ShroomScript>();
		int round = CamScript.roundNum, frames = 0;
		while (CamScript.roundNum == round && frames++ < 1000) scene.Frame();
		Assert.True(scar != null && circle != null);
		scene.Frame();
		Assert.Equal(MenuState.Playing, CamScript.mainMenu);
		Assert.True(scar == null && shroom == null && circle == null && back.enabled);

		circle = Place<WinnerCircleScript>(Vector3.zero);
		Overheat(scene);
		while (CamScript.mainMenu == MenuState.Playing && frames++ < 2000) scene.Frame();
		Assert.Equal(MenuState.Victory, CamScript.mainMenu);
		scene.Frame();
		Assert.True(circle == null && Find<ScarScript>() == null);
		Assert.False(back.enabled);
	}

	[Fact]
	public void OlderKarDrivesOnItsSuspensionAndShowsFrictionAndSpin()
	{
		var scene = Game.Choose(0, PlayerKey.K1, PlayerKey.B1);
		var kar = scene.OldKar();
		var body = kar.rigidbody;
		scene.Frames(100);
		// After 100 frames the older kar rests with all 4 ground contacts, its body between 1 and
		// 2 high.
		Assert.Equal(4, kar.numGroundContacts);
		Assert.InRange(body.position.y, 1, 2);
		scene.Hold(100, KeyCode.UpArrow);
		Assert.True(body.position.z > 30 && body.velocity.z > 20 && kar.wheelSpeed == 40);
		scene.Hold(50, KeyCode.UpArrow, KeyCode.LeftArrow);
		// Steering left sets spinSpeed to exactly -0.03, and both that value and friction must
		// appear in the GUI text.
		Assert.Equal(-0.03f, kar.spinSpeed);
		Assert.Contains(kar.spinSpeed.ToString(), GUI.drawnText);
		Assert.Contains(kar.friction.ToString(), GUI.drawnText);
		Assert.True(body.transform.forward.x < -0.5f && body.angularVelocity.y < 0);
		scene.Hold(100, KeyCode.Space);
		Assert.True(body.velocity.magnitude < 1 && kar.wheelSpeed == 0 && kar.spinSpeed == 0);
		Assert.InRange(body.position.y, 1, 2);
	}

	[Fact]
	public void OlderKarReversesSteersRightBrakesWithBothPedalsAndCannotDriveInTheAir()
	{
		var scene = Game.Choose(0, PlayerKey.K1, PlayerKey.B1);
		var kar = scene.OldKar();
		var body = kar.rigidbody;
		scene.Frames(100);
		scene.Hold(60, KeyCode.DownArrow);
		Assert.True(body.position.z < -10 && kar.wheelSpeed == -20);
		scene.Hold(60, KeyCode.UpArrow, KeyCode.RightArrow);
		Assert.True(kar.spinSpeed == 0.03f && body.angularVelocity.y > 0 && body.transform.forward.x > 0.5f);
		scene.Hold(30, KeyCode.UpArrow, KeyCode.DownArrow);
		Assert.True(body.velocity.magnitude < 1 && kar.wheelSpeed == 0);
		// Removing the ground leaves no contacts. UpArrow still sets wheelSpeed to 20, but the kar
		// only falls, and after 5 more frames without the key wheelSpeed has dropped to 15.
		Physics.groundHeight = float.NegativeInfinity;
		scene.Hold(10, KeyCode.UpArrow);
		Assert.True(kar.numGroundContacts == 0 && kar.wheelSpeed == 20 && body.velocity.y < 0);
		Assert.True(new Vector2(body.velocity.x, body.velocity.z).magnitude < 1);
		scene.Frames(5);
		Assert.Equal(15, kar.wheelSpeed);
	}
}
