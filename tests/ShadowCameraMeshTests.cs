/*
 * Checks that lights clip shadow colliders, that shadow copies are kept apart from other
 * colliders, how the camera follows, locks, shakes and fades, and the mesh and SVG utility code.
 * Shadow makes a 1-tall block on the Shadow Objects layer, and Light makes a 3-tall block with a
 * mesh on Default. Overlapping them shows PolygonClipManager splitting, disabling or restoring the
 * shadow's normalCollider as simulated time runs. Camera tests move the hero or send lock messages
 * to the main camera and read where it settles. MeshTests judge triangulation by summed triangle
 * area and compare mesh data with collider points.
 */
using System;
using System.Linq;
using SVGImporter.Rendering;
using SVGImporter.Utils;
using UnityEngine;
using Xunit;

public class ShadowTests : GameTest {

	static ShadowObjectBehaviorScript Shadow (Vector2 position, float width) {
		return Block("Shadow", position, width, 1f, "Shadow Objects").AddComponent<ShadowObjectBehaviorScript>();
	}

	static LightBehaviourScript Light (Vector2 position, float width) {
		return Block("Light", position, width, 3f, "Default", true, typeof(MeshFilter), typeof(MeshRenderer)).AddComponent<LightBehaviourScript>();
	}

	[Fact]
	public void LightsCutTheShadowsColliderIntoItsUnlitPieces () {
		StartMainScene();
		PolygonCollider2D cut = Build(() => Shadow(new Vector2(20, 3), 6f)).normalCollider;
		LightBehaviourScript light = Build(() => Light(new Vector2(20, 3), 1f));
		Engine.Run(0.1f);
		// A 1-wide light in the middle of a 6-wide shadow leaves two unlit pieces, 17 to 19.5 and
		// 20.5 to 23, so x = 18 is solid and x = 20 is not.
		Assert.Equal(2, cut.pathCount);
		Assert.True(cut.OverlapPoint(new Vector2(18, 3)) && !cut.OverlapPoint(new Vector2(20, 3)));
		light.transform.position = new Vector3(40, 3, 0);
		Engine.Run(0.1f);
		Assert.Equal(1, cut.pathCount);
		Assert.True(cut.OverlapPoint(new Vector2(20, 3)));
		light.transform.position = new Vector3(20, 3, 0);
		// Scaling the light to 8 wide covers the whole shadow and leaves no piece, so the collider
		// is disabled; hiding the light's renderer then restores the full shape.
		light.transform.localScale = new Vector3(8, 1, 1);
		Engine.Run(0.1f);
		Assert.False(cut.enabled);
		light.meshRenderer.enabled = false;
		Engine.Run(0.1f);
		Assert.True(cut.enabled && cut.OverlapPoint(new Vector2(20, 3)));
	}

	[Fact]
	public void SeveralLightsCutSeveralHolesAndResetForgetsThem () {
		StartMainScene();
		PolygonCollider2D cut = Build(() => Shadow(new Vector2(20, 3), 6f)).normalCollider;
		Build(() => new[] { Light(new Vector2(19, 3), 1f), Light(new Vector2(21, 3), 1f) });
		Engine.Run(0.1f);
		// Lights at 19 and 21, each 1 wide, cut the 17-to-23 shadow into three pieces: 17 to 18.5,
		// 19.5 to 20.5 and 21.5 to 23.
		Assert.Equal(3, cut.pathCount);
		// Reset must empty both registration lists.
		PolygonClipManager.Reset();
		Assert.Empty(PolygonClipManager.lightScriptsList);
		Assert.Empty(PolygonClipManager.shadowScriptsList);
	}

	[Fact]
	public void AShadowObjectCopiesItsShapeAndPushesThingsBackOutOfItWhenItsLightGoesOff () {
		StartMainScene();
		LightBehaviourScript light = null;
		ShadowObjectBehaviorScript shadow = Build(() => {
			ShadowObjectBehaviorScript made = Shadow(new Vector2(20, 0.5f), 6f);
			made.pushFromShadow = made.usedByEffector = true;
			made.gameObject.AddComponent<PlatformEffector2D>();
			light = Light(new Vector2(20, 0.5f), 8f);
			return made;
		});
		PolygonCollider2D[] colliders = shadow.GetComponents<PolygonCollider2D>();
		// colliders[0] is the normal collider, colliders[1] a copy with the same points that is
		// registered with CollisionManager and used by the effector, and colliders[2] a trigger
		// whose contacts with the normal collider are ignored.
		Assert.Equal(colliders[0].points, colliders[1].points);
		Assert.Contains(colliders[1], CollisionManager.shadowCollidersList);
		Assert.True(colliders[1].usedByEffector && colliders[2].isTrigger);
		Assert.True(Physics2D.GetIgnoreCollision(colliders[2], colliders[0]));
		GameObject[] things = Build(() => new[] {
			Scenes.Lamp("Lamp", null, new Vector2(19, 3)),
			Block("Box", new Vector2(21, 3), 0.5f, 0.5f, "Normal Objects", false, typeof(Rigidbody2D), typeof(NormalObjectBehaviourScript))
		});
		things[1].tag = "NormalPhysicsObject";
		Engine.Run(1f);
		// While the 8-wide light covers the shadow both things fall through to the ground at y =
		// 0; once it is off they are pushed up to the shadow's top at 0.5 + 0.5 = 1.
		Assert.All(things, thing => Assert.Equal(0f, thing.GetComponent<Collider2D>().bounds.min.y, 2));
		light.meshRenderer.enabled = false;
		Engine.Run(1f);
		Assert.All(things, thing => Assert.Equal(1f, thing.GetComponent<Collider2D>().bounds.min.y, 2));
	}

	[Fact]
	public void NormalCollidersAndTheHeroNeverMeetShadowCopies () {
		StartMainScene();
		ShadowObjectBehaviorScript shadow = Build(() => Shadow(new Vector2(20, 3), 4f));
		Engine.Run(0.05f);
		// The hero ignores the shadow copy but still collides with the normal collider.
		Assert.True(Physics2D.GetIgnoreCollision(HeroBehaviourScript.heroCollider, shadow.shadowCollider));
		Assert.False(Physics2D.GetIgnoreCollision(HeroBehaviourScript.heroCollider, shadow.normalCollider));
		Collider2D box = Build(() => Block("Box", new Vector2(25, 1), 0.5f, 0.5f, "Normal Objects", false, typeof(Rigidbody2D), typeof(NormalObjectBehaviourScript))).GetComponent<Collider2D>();
		Engine.Run(0.05f);
		Assert.True(Physics2D.GetIgnoreCollision(box, shadow.shadowCollider));
		Collider2D bullet = Build(() => {
			GameObject made = Block("Bullet", new Vector2(30, 5), 0.2f, 0.2f);
			made.AddComponent<PolygonCollider2D>();
			made.AddComponent<ShadowBulletCollisionScript>();
			// The bullet's added PolygonCollider2D is its second one, and that collider must
			// ignore both the box and the hero.
			return made.GetComponents<PolygonCollider2D>()[1];
		});
		Assert.True(Physics2D.GetIgnoreCollision(bullet, box) && Physics2D.GetIgnoreCollision(bullet, HeroBehaviourScript.heroCollider));
	}

	[Fact]
	public void TheHeroStandsOnTheDarkPartOfAShadowAndFallsThroughTheLitPart () {
		StartMainScene();
		Build(() => Shadow(new Vector2(20, 2), 6f));
		Build(() => Light(new Vector2(20, 2), 1.5f));
		Hero.transform.position = new Vector3(22, 3.5f, 0);
		Engine.Run(0.6f);
		// At x = 22 the hero is over the unlit part, since the light spans 19.25 to 20.75, and
		// rests 0.8 above the shadow's top at 2.5; at x = 20 it drops through the lit gap to 0.8,
		// the ground height used throughout these tests.
		Assert.Equal(3.3f, Hero.transform.position.y, 1);
		Hero.transform.position = new Vector3(20, 3.5f, 0);
		Engine.Run(0.8f);
		Assert.Equal(0.8f, Hero.transform.position.y, 1);
	}

	[Fact]
	public void LightsRegisterForClippingAndShowTheirShapeInTheirColour () {
		// The two lights differ only in disableClipping, and both have their collider disabled
		// before the first frame.
		LightBehaviourScript[] lights = Build(() => new[] { false, true }.Select(disabled => {
			LightBehaviourScript made = Light(Vector2.zero, 1f);
			made.disableClipping = disabled;
			made.GetComponent<PolygonCollider2D>().enabled = false;
			return made;
		}).ToArray());
		Engine.Run(0.02f);
		Assert.Equal(new[] { lights[0] }, PolygonClipManager.lightScriptsList);
		// Only the clipping light registers and re-enables its collider; its mesh vertices are
		// those collider points in 3D, each coloured GameManager.lightColor.
		Assert.True(lights[0].col.enabled && !lights[1].col.enabled);
		Mesh mesh = lights[0].GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(lights[0].col.points.Select(p => (Vector3)p), mesh.vertices);
		Assert.Equal(mesh.vertices.Select(v => GameManager.lightColor), mesh.colors32);
	}
}

public class CameraTests : GameTest {

	[Fact]
	public void TheCameraFollowsAtMostFiveUnitsASecondWithinItsLocks () {
		StartMainScene();
		Transform cam = Camera.main.transform;
		Hero.transform.position = new Vector3(8, 0.8f, 0);
		Engine.Run(0.5f);
		// At five units a second the camera covers at most 2.5 units in 0.5 s, which the 2.51
		// upper bound allows with a small margin.
		Assert.InRange(cam.position.x, 1f, 2.51f);
		Engine.Run(3f);
		Assert.Equal(8f, cam.position.x, 0);
		GameObject area = Build(() => Block("Area", new Vector2(-5, 0), 30f, 30f, "Default", true));
		cam.SendMessage("LockX", area.transform);
		Engine.Run(3f);
		// Locked to the 30-wide area centred at -5, the view's right edge stops at 10; a
		// half-height of 5 and a 16:9 aspect give a half-width of 8.89, so the camera settles at x
		// = 1.11.
		Assert.Equal(10f - 5f * 16f / 9f, cam.position.x, 1);
		cam.SendMessage("FreeX");
		Engine.Run(3f);
		Assert.Equal(8f, cam.position.x, 0);
	}

	[Fact]
	public void TheCameraIgnoresSmallOffsetsAndKeepsTheViewInsideALockedArea () {
		StartMainScene(3f);
		Transform cam = Camera.main.transform;
		Vector3 settled = cam.position;
		Hero.transform.position = new Vector3(settled.x + 0.08f, 0.8f, 0);
		Engine.Run(0.5f);
		// A 0.08 offset of the hero is small enough that the camera stays where it settled.
		Assert.Equal(settled.x, cam.position.x, 3);
		GameObject area = Build(() => Block("Area", new Vector2(0, 5), 30f, 12f, "Default", true));
		cam.SendMessage("LockY", area.transform);
		Engine.Run(3f);
		// The 12-tall area centred at y = 5 has its bottom at -1, and a view half-height of 5 puts
		// the camera at y = 4.
		Assert.Equal(4f, cam.position.y, 1);
		// LockPositionXY pins an exact point, and LockXY on a 4 × 4 area smaller than the view
		// centres the camera on it at (-2, 2).
		cam.SendMessage("LockPositionXY", new Vector2(3, 1));
		Engine.Run(3f);
		Assert.True(new Vector2(3, 1) == (Vector2)cam.position);
		cam.SendMessage("LockXY", Build(() => Block("Small", new Vector2(-2, 2), 4f, 4f, "Default", true)).transform);
		Engine.Run(3f);
		Assert.True(new Vector2(-2, 2) == (Vector2)cam.position);
	}

	[Fact]
	public void CameraShakeEndsWhereTheCameraWouldBe () {
		CameraShake shake = Build(() => Scenes.Make("Camera", null, new Vector2(1, 2), typeof(CameraShake)).GetComponent<CameraShake>());
		shake.ShakeCamera(1f, 0.5f);
		Engine.Run(0.2f);
		// Mid-shake the camera is off its starting point, and by 0.7 s it is back exactly at (1,
		// 2, 0).
		Assert.False(new Vector3(1, 2, 0) == shake.transform.position);
		Engine.Run(0.5f);
		Assert.True(new Vector3(1, 2, 0) == shake.transform.position);
	}

	[Fact]
	public void CameraFadeCallsBackOnceAfterItsDelayAndDuration () {
		int calls = 0;
		CameraFade.StartAlphaFade(Color.black, false, 1f, 0.5f, () => calls++);
		Engine.Run(1f);
		// After 1 s the GUI alpha is halfway; the callback must not fire by 1.4 s, must have fired
		// exactly once by 2.0 s, and the fade object is then gone.
		Assert.Equal(0.5f, GUI.color.a, 1);
		Engine.Run(0.4f);
		Assert.Equal(0, calls);
		Engine.Run(0.6f);
		Assert.Equal(1, calls);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<CameraFade>());
	}

	[Fact]
	public void TheLightsCameraMatchesTheMainCamerasSize () {
		StartMainScene();
		Camera lights = Build(() => Scenes.Make("LightsCamera", null, Vector2.zero, typeof(Camera), typeof(LightsCameraBehaviourScript)).GetComponent<Camera>());
		Camera.main.orthographicSize = 7.5f;
		Engine.Run(0.02f);
		Assert.Equal(7.5f, lights.orthographicSize);
	}

	[Fact]
	public void TheDissolveCameraKeepsItsFrameHistory () {
		DissolveShadowCamera dissolve = Build(() => {
			DissolveShadowCamera made = Scenes.Make("DissolveCamera", null, Vector2.zero, typeof(Camera), typeof(DissolveShadowCamera), typeof(TestRenderDissolveCamera)).GetComponent<DissolveShadowCamera>();
			made.dissolveShadowMaterial = new Material();
			made.dissolveObjectMaterial = new Material();
			return made;
		});
		Engine.Run(0.02f);
		// The shared render texture matches the screen height and is bound to both materials under
		// the names shown.
		Assert.Equal(Screen.height, DissolveShadowCamera.renderTexture.height);
		Assert.Same(DissolveShadowCamera.renderTexture, dissolve.dissolveShadowMaterial.GetTexture("_OldTex"));
		Assert.Same(DissolveShadowCamera.renderTexture, dissolve.dissolveObjectMaterial.GetTexture("_DissolvePower"));
		// Once the camera is disabled, a cleared _OldTex stays null, so no further frame rebinds
		// it.
		dissolve.enabled = false;
		dissolve.dissolveShadowMaterial.SetTexture("_OldTex", null);
		Engine.Run(0.02f);
		Assert.Null(dissolve.dissolveShadowMaterial.GetTexture("_OldTex"));
	}

	[Fact]
	public void F1TogglesTheFpsLine () {
		StartMainScene();
		Assert.Empty(Engine.labels);
		Engine.PressKey(KeyCode.F1);
		Engine.Run(0.02f);
		// The label shows frame time in ms followed by a whole-number fps count in brackets.
		Assert.Matches(@"ms \(\d+ fps\)", Engine.labels.Single());
		Engine.PressKey(KeyCode.F1);
		Engine.Run(0.02f);
		Assert.Empty(Engine.labels);
	}
}

public class MeshTests : GameTest {

	/// <summary>
	/// Sums the areas of the triangles listed three indices at a time.
	/// </summary>
	static float Area (Vector2[] points, int[] indices) {
		float area = 0;
		for (int i = 0; i < indices.Length; i += 3) {
			Vector2 a = points[indices[i]], b = points[indices[i + 1]], c = points[indices[i + 2]];
			// Half the absolute cross product of two edge vectors is the triangle's area whatever
			// its winding; the square's two triangles give 0.5 + 0.5 = 1.
			area += Math.Abs((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2f;
		}
		return area;
	}

	[Fact]
	public void TheTriangulatorCoversASquareWithTwoTriangles () {
		Vector2[] square = { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
		int[] indices = new Triangulator(square).Triangulate();
		Assert.Equal(6, indices.Length);
		Assert.Equal(1f, Area(square, indices), 4);
	}

	[Fact]
	public void TheTriangulatorHandlesConcaveClockwiseAndDegeneratePolygons () {
		// The L-shape is listed clockwise with a reflex corner at (1, 1); six vertices need four
		// triangles, twelve indices, covering 4 − 1 = 3 square units, and two points give no
		// triangle.
		Vector2[] shape = { new Vector2(0, 0), new Vector2(0, 2), new Vector2(1, 2), new Vector2(1, 1), new Vector2(2, 1), new Vector2(2, 0) };
		int[] indices = new Triangulator(shape).Triangulate();
		Assert.Equal(12, indices.Length);
		Assert.Equal(3f, Area(shape, indices), 4);
		Assert.Empty(new Triangulator(shape.Take(2).ToArray()).Triangulate());
	}

	[Fact]
	public void MeshesTakeTheCollidersShapeInGradientOrFlatColours () {
		GradientMesh gradient = Build(() => {
			GradientMesh made = Block("Gradient", Vector2.zero, 2f, 2f, "Default", false, typeof(MeshFilter)).AddComponent<GradientMesh>();
			made.meshColor1 = new Color32(255, 0, 0, 255);
			made.meshColor2 = new Color32(0, 0, 255, 255);
			return made;
		});
		// The collider's points define the mesh, while the collider itself is disabled.
		Assert.False(gradient.GetComponent<PolygonCollider2D>().enabled);
		gradient.DrawMesh();
		gradient.UpdateColor();
		MeshFilter filter = gradient.GetComponent<MeshFilter>();
		Assert.Equal(gradient.GetComponent<PolygonCollider2D>().points, filter.sharedMesh.uv);
		Assert.Equal(6, filter.sharedMesh.triangles.Length);
		// Vertices 0 and 2 carry the first and second gradient colours.
		Assert.Equal(new[] { gradient.meshColor1, gradient.meshColor2 }, new[] { filter.sharedMesh.colors32[0], filter.sharedMesh.colors32[2] });
		Color32 green = new Color32(0, 255, 0, 255);
		// Recolouring sets every vertex colour to the new colour.
		GameManager.ChangeColoredMeshColor(filter, green, new Color32(0, 0, 0, 255));
		Assert.All(filter.sharedMesh.colors32, color => Assert.Equal(green, color));
	}

	[Fact]
	public void SVGTransformMatrixAndDecompositionAgree () {
		SVGTransform2D transform = new SVGTransform2D(new Vector2(3, -2), 30f, new Vector2(2, 0.5f));
		// Decomposing the built matrix must return the same position and scale and, to three
		// decimals, the 30-degree rotation.
		SVGTransform2D back = SVGTransform2D.DecomposeMatrix(transform.matrix);
		Assert.True(transform.position == back.position && transform.scale == back.scale);
		Assert.Equal(30f, back.rotation, 3);
		SVGTransform2D clone = (SVGTransform2D)transform.Clone();
		Assert.True(transform.Compare(clone));
		clone.rotation = 31f;
		// Compare is false once rotation differs and false against null.
		Assert.False(transform.Compare(clone) || transform.Compare(null));
	}

	[Fact]
	public void SVGUtilitiesFillSetAndFindDelegates () {
		Assert.Equal(new[] { 7, 7, 7 }, SVGArrayUtils.CreatePreinitializedArray(7, 3));
		Color color = Color.white;
		// The Set helpers report whether the stored value changed: writing the same white returns
		// false, writing black returns true and updates color.
		Assert.False(SVGPropertyUtility.SetColor(ref color, Color.white));
		Assert.True(SVGPropertyUtility.SetColor(ref color, Color.black) && color == Color.black);
		string text = null;
		Assert.False(SVGPropertyUtility.SetClass(ref text, null));
		Assert.True(SVGPropertyUtility.SetClass(ref text, "a") && SVGPropertyUtility.SetStruct(ref color, Color.white));
		Action first = () => { }, second = () => { };
		Delegate both = first + second;
		// A two-entry multicast contains second, a single delegate does not contain another, and a
		// multicast is not found as one entry of itself.
		Assert.True(SVGDeleagate.IsRegistered(both, second));
		Assert.False(SVGDeleagate.IsRegistered(first, second) || SVGDeleagate.IsRegistered(both, (Action)both));
		// The Handler overloads give one target for each arity of the IsRegistered forms.
		Action none = Handler;
		Action<int> one = Handler;
		Action<int, int> two = Handler;
		Assert.True(SVGDeleagate.IsRegistered(none, Handler) && SVGDeleagate.IsRegistered<int>(one, Handler) && SVGDeleagate.IsRegistered<int, int>(two, Handler));
	}

	void Handler () { }
	void Handler (int a) { }
	void Handler (int a, int b) { }
}
