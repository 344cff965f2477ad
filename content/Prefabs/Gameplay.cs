// The gameplay prefabs: the ten groceries (Resources Groceries/<Name>), the bag with its grid, the conveyor with its
// spawner and laser, the environment and background, and what the gameplay settings, the drag manager and the
// grouping manager name. Space: one grid cell is one world unit; a grocery's origin is its lower left corner.
using UnityEngine;

namespace BagIt.Content
{
	public static partial class Prefabs
	{
		// Where the bag stands: its grid's lower left corner, and its size in cells.
		internal const float BagLeft = -3f, BagBottom = -6.5f;
		internal const int BagCellsX = 6, BagCellsY = 6;
		// The belt's top, and its depth (behind the bag).
		internal const float BeltTop = 3f, BeltZ = 4f;

		// A grocery: its type, its parts (x, y, width, height in cells from its lower left corner, upright), its weight
		// and the weights from above that stress and break it.
		class GrocerySpec
		{
			public string name;
			public GroceryType type;
			public int[] parts;
			public float weight = 4f, stress = Mathf.Infinity, breakAt = Mathf.Infinity;

			public GrocerySpec(string name, GroceryType type, params int[] parts)
			{
				this.name = name;
				this.type = type;
				this.parts = parts;
			}
		}

		static readonly GrocerySpec[] grocerySpecs = {
			new GrocerySpec("Milk", GroceryType.MILK, 0, 0, 1, 2),
			new GrocerySpec("Cereal", GroceryType.CEREAL, 0, 0, 2, 3) { weight = 3f },
			new GrocerySpec("BananaL", GroceryType.BANANA_L, 0, 0, 2, 1, 0, 1, 1, 1) { weight = 2f },
			new GrocerySpec("BananaR", GroceryType.BANANA_R, 0, 0, 2, 1, 1, 1, 1, 1) { weight = 2f },
			new GrocerySpec("OJ", GroceryType.OJ, 0, 0, 1, 2),
			new GrocerySpec("Chips", GroceryType.CHIPS, 0, 0, 2, 2) { weight = 1f, stress = 6f, breakAt = 14f },
			new GrocerySpec("Watermelon", GroceryType.WATERMELON, 0, 0, 3, 2) { weight = 8f },
			new GrocerySpec("Baguette", GroceryType.BAGUETTE, 0, 0, 1, 3) { weight = 2f },
			new GrocerySpec("Eggs", GroceryType.EGGS, 0, 0, 2, 1) { weight = 2f, stress = 3f, breakAt = 12f },
			new GrocerySpec("Soda", GroceryType.SODA, 0, 0, 1, 2),
		};

		static partial void RegisterGameplay()
		{
			foreach (GrocerySpec spec in grocerySpecs)
			{
				GrocerySpec s = spec;
				Register("Groceries/" + s.name, go => Grocery(go, s));
			}
			Register("env_default", Background);
		}

		#region Groceries
		static void Grocery(GameObject go, GrocerySpec spec)
		{
			go.name = spec.name;
			int w = 0, h = 0;
			for (int i = 0; i < spec.parts.Length; i += 4)
			{
				w = Mathf.Max(w, spec.parts[i] + spec.parts[i + 2]);
				h = Mathf.Max(h, spec.parts[i + 1] + spec.parts[i + 3]);
				AABounds part = Kit.Add<AABounds>(go.transform, "Part" + i / 4);
				part.center = new Vector3(spec.parts[i] + spec.parts[i + 2] * 0.5f, spec.parts[i + 1] + spec.parts[i + 3] * 0.5f, 0f);
				part.size = new Vector3(spec.parts[i + 2], spec.parts[i + 3], 1f);
			}
			Vector3 middle = new Vector3(w * 0.5f, h * 0.5f, 0f);

			BAG_Grocery grocery = spec.type == GroceryType.SODA ? Soda(go, w, h) : go.AddComponent<BAG_Grocery>();
			grocery.groceryData = new GroceryData { groceryType = spec.type, baseWeight = spec.weight, maxWeight = spec.weight * 1.5f };
			grocery.bodyRenderer = Kit.Add<MeshRenderer>(go.transform, "Body");
			grocery.bodyRenderer.localBounds = new Bounds(middle, new Vector3(w, h, 1f));
			grocery.bodyRenderer.sharedMaterial = Kit.Material("grocery_" + spec.name);
			SkinnedMeshRenderer face = Kit.Add<SkinnedMeshRenderer>(go.transform, "Face", 0f, 0f, -0.1f);
			face.localBounds = grocery.bodyRenderer.localBounds;
			face.sharedMesh = FaceMesh();
			face.sharedMaterial = Kit.Material("grocery_faces");
			grocery.faceRenderer = face;

			// Placement colliders while bagging, dynamic ones while the bag check shakes the bag.
			foreach (string tag in new[] { "Collision_Placement", "Collision_Dynamic" })
			{
				BoxCollider box = Kit.Add<BoxCollider>(go.transform, tag);
				box.gameObject.tag = tag;
				box.center = middle;
				box.size = new Vector3(w, h, 1f);
			}
			Rigidbody body = go.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;

			BAG_Fragility fragility = go.AddComponent<BAG_Fragility>();
			fragility.stressThreshold = spec.stress;
			fragility.breakThreshold = spec.breakAt;
			fragility.fragilityTimerOffset = new Vector3(w * 0.5f, h + 0.6f, 0f);
			fragility.fragilityTimerSidewaysOffset = new Vector3(w * 0.5f, -0.6f, 0f);
			fragility.brokenSound = Resources.Load("sfx_grocery_break_" + spec.name, typeof(AudioClip)) as AudioClip;
			fragility.brokenVFXPrefab = Kit.Prefab("Broken_VFX", BrokenVFX);
			fragility.brokenGroceryPrefab = Kit.Prefab("Broken_" + spec.name, b => BrokenGrocery(b, spec.name, w, h));

			Face(go, grocery, w, h);
		}

		// The face: eye and mouth states (offsets into the face sheet), the reactions that show them, the body clips,
		// and the eyes that follow a dragged or falling grocery.
		static void Face(GameObject go, BAG_Grocery grocery, int w, int h)
		{
			AnimationClip squash = new AnimationClip { name = "Squash", length = 0.4f };
			Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
			anim.clips = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Append(anim.clips, squash));

			BAG_GroceryAnim face = go.AddComponent<BAG_GroceryAnim>();
			face.faceObj = grocery.faceRenderer.gameObject;
			face.defaultFaceName = "Default";
			face.faceStates = new[] {
				new FaceState { name = "Blink", eyeOffset = new Vector2(0.125f, 0f) },
				new FaceState { name = "Nervous", eyeOffset = new Vector2(0.25f, 0f), mouthOffset = new Vector2(0.25f, 0f) },
				new FaceState { name = "Impact", eyeOffset = new Vector2(0.375f, 0f), mouthOffset = new Vector2(0.375f, 0f) },
				new FaceState { name = "Dizzy", eyeOffset = new Vector2(0.5f, 0f), mouthOffset = new Vector2(0.5f, 0f) },
				new FaceState { name = "Smile", mouthOffset = new Vector2(0.625f, 0f) },
			};
			face.idleAnim = new GroceryAnimSequence { eyeName = "Blink", mouthName = "", duration = 0.2f };
			face.fallImpactAnim = new GroceryAnimSequence { eyeName = "Impact", mouthName = "Impact", animClip = squash };
			face.nervousAnim = new GroceryAnimSequence { eyeName = "Nervous", mouthName = "Nervous", loop = true };
			face.dizzyAnim = new GroceryAnimSequence { eyeName = "Dizzy", mouthName = "Dizzy", loop = true };
			face.otherAnims = new[] { new GroceryAnimSequenceGeneral { animName = "Smile", eyeName = "", mouthName = "Smile", duration = 1f } };

			BAG_GroceryDynamicEyes eyes = Kit.Add<BAG_GroceryDynamicEyes>(go.transform, "Eyes", w * 0.5f, h - 0.4f, -0.2f);
			eyes._transform = eyes.transform;
			eyes.left = Kit.Add<BAG_GroceryDynamicEye>(eyes.transform, "Eye_L", -0.2f);
			eyes.right = Kit.Add<BAG_GroceryDynamicEye>(eyes.transform, "Eye_R", 0.2f);
		}

		// The face mesh: the texture coordinates of its eyes and mouth (BAG_GroceryAnim knows which a grocery type has).
		static Mesh faceMesh;
		static Mesh FaceMesh()
		{
			if (faceMesh == null)
				faceMesh = new Mesh { name = "grocery_face", uv = new Vector2[40] };
			return faceMesh;
		}

		// The soda bottle: it fizzes up as it is shaken, bloats, and bursts.
		static SodaBottle Soda(GameObject go, int w, int h)
		{
			SodaBottle soda = go.AddComponent<SodaBottle>();
			go.AddComponent<Animation>().clips = new[] { new AnimationClip { name = "Bloat" }, new AnimationClip { name = "Soda_Dangerous_Scale", length = 0.5f } };
			soda.fizzVfxPosition = Kit.Go("Fizz_VFX", go.transform, w * 0.5f, h, -0.3f).transform;
			soda.bubbleStreamVfx = Kit.Add<ParticleSystem>(soda.fizzVfxPosition, "Bubble_Stream");
			soda.lightFizzParticlePrefab = Kit.Prefab("Fizz_Light", f => f.AddComponent<ParticleSystem>().emissionRate = 5f).GetComponent<ParticleSystem>();
			soda.heavyFizzParticlePrefab = Kit.Prefab("Fizz_Heavy", f => f.AddComponent<ParticleSystem>().emissionRate = 40f).GetComponent<ParticleSystem>();
			soda.sodaSplatPrefab = Kit.Prefab("Soda_Splat", s => Kit.Sprite<SimpleSprite>(s.transform, "Splat", 3f, 3f));
			soda.fizzinessCooldownRate = 10f;
			soda.bloatedThreshold = 50f;
			soda.dangerThreshold = 80f;
			soda.draggedProfile = new SodaBottle.FizzyProfile { safeMoveSpeed = 6f, speedForMaximumFizzinessIncrease = 20f, maximumFizzinessIncrease = 40f };
			soda.baggingProfile = new SodaBottle.FizzyProfile { safeMoveSpeed = 3f, speedForMaximumFizzinessIncrease = 10f, maximumFizzinessIncrease = 20f };
			return soda;
		}

		// The burst of bits where a grocery breaks.
		static void BrokenVFX(GameObject go)
		{
			BAG_ParticleSystem burst = go.AddComponent<BAG_ParticleSystem>();
			burst.particlePrefabs = new[] { Kit.Prefab("Broken_Bit", bit =>
			{
				SpriteSize(bit.AddComponent<PackedSprite>(), 0.3f, 0.3f);
				bit.AddComponent<BAG_Particle>();
			}) };
			burst.particleCount = 6;
			burst.particleDirections = burst.particleSpawnOffsets = new Vector3[0];
			burst.particleSpawnDelays = new float[0];
			burst.lifespanMin = 0.4f;
			burst.lifespanMax = 0.8f;
			burst.speedMin = 3f;
			burst.speedMax = 6f;
			burst.acceleration = -4f;
			burst.rotationMode = RotationMode.RANDOM;
			burst.rotationRateMin = 90f;
			burst.rotationRateMax = 360f;
			burst.scaleStartMin = burst.scaleStartMax = 1f;
			burst.scaleEndMin = burst.scaleEndMax = 0.3f;
			burst.fadeRateMin = 1f;
			burst.fadeRateMax = 2f;
		}

		// What is left of a broken grocery: it drops out of the bottom of the screen and goes.
		static void BrokenGrocery(GameObject go, string name, int w, int h)
		{
			go.AddComponent<UIPanel>();
			Kit.Sprite<SimpleSprite>(go.transform, "Broken_" + name, w, h * 0.5f, w * 0.5f, h * 0.25f);
			go.AddComponent<BAG_SpriteEffect>().targetPos = new Vector3(0f, -12f, 0f);
		}
		#endregion

		#region Bag, conveyor and environment
		// The bag at the register: its grid of cells (two rows above the bag for groceries to drop from) and its sides.
		static void BagPrefab(GameObject go)
		{
			go.transform.position = new Vector3(0f, BagBottom, 0f);
			go.AddComponent<Bag>();
			BAG_Grid grid = Kit.Add<BAG_Grid>(go.transform, "Grid", BagLeft);
			grid.gridX = BagCellsX;
			grid.gridY = BagCellsY;
			grid.cellsAboveBag = 2;
			Kit.Sprite<SimpleSprite>(go.transform, "Bag_Back", BagCellsX, BagCellsY, 0f, BagCellsY * 0.5f, 1f);
			Kit.Sprite<SimpleSprite>(go.transform, "Bag_Left", 0.3f, BagCellsY, BagLeft - 0.15f, BagCellsY * 0.5f, -1f);
			Kit.Sprite<SimpleSprite>(go.transform, "Bag_Right", 0.3f, BagCellsY, -BagLeft + 0.15f, BagCellsY * 0.5f, -1f);
		}

		// The belt: groceries come in at the spawner on the left and ride right, to the laser (if the shift turns it
		// on) and the end of the belt.
		static void ConveyorPrefab(GameObject go)
		{
			go.tag = "Conveyor";
			go.transform.position = new Vector3(0f, BeltTop, BeltZ);
			BoxCollider belt = go.AddComponent<BoxCollider>();
			belt.center = new Vector3(0f, -0.25f, 0f);
			belt.size = new Vector3(12f, 0.5f, 1f);
			BAG_Conveyor conveyor = go.AddComponent<BAG_Conveyor>();
			Kit.Sprite<SimpleSprite>(go.transform, "Belt", 12f, 0.5f, 0f, -0.25f, 0.5f);

			Kit.Add<BAG_GrocerySpawner>(go.transform, "Spawner", -6.5f).gameObject.AddComponent<BoxCollider>();

			conveyor.laser = Kit.Go("Laser", go.transform, 3.6f, 1f);
			conveyor.laser.AddComponent<BoxCollider>().size = new Vector3(0.2f, 2f, 1f);
			BAG_Laser laser = conveyor.laser.AddComponent<BAG_Laser>();
			laser.laserPanel = conveyor.laserPanel = Kit.Panel(conveyor.laser.transform, "Laser_Panel");
			Kit.Sprite<SimpleSprite>(laser.laserPanel.transform, "Laser_Beam", 0.2f, 2f);

			conveyor.conveyorEnd = Kit.Add<BoxCollider>(go.transform, "Conveyor_End", 6.5f, 1f);
		}

		// The register around the bag, with the kill zone under the screen for groceries thrown out of a failed bag.
		static void Environment(GameObject go)
		{
			Kit.Sprite<SimpleSprite>(go.transform, "Counter", 10f, 2f, 0f, -7f, 2f);
			BAG_KillGroceries kill = Kit.Add<BAG_KillGroceries>(go.transform, "Kill_Zone", 0f, -12f);
			BoxCollider zone = kill.gameObject.AddComponent<BoxCollider>();
			zone.isTrigger = true;
			zone.size = new Vector3(30f, 4f, 20f);
		}

		// env_default: the shop behind the register (a puzzle shift tints its sprites green).
		static void Background(GameObject go)
		{
			go.transform.position = new Vector3(0f, 0f, 20f);
			Kit.Sprite<SimpleSprite>(go.transform, "Wall", 10f, 10f, 0f, 2.5f);
			Kit.Sprite<SimpleSprite>(go.transform, "Floor", 10f, 5f, 0f, -5f);
		}
		#endregion

		#region Settings
		static partial void FillGameplaySettings(BAG_GameplaySettings settings)
		{
			settings.baseEnvironmentPrefab = Kit.Prefab("Environment", Environment);
			settings.conveyorPrefab = Kit.Prefab("Conveyor", ConveyorPrefab);
			settings.bagPrefab = Kit.Prefab("Bag", BagPrefab);
			settings.fragilityTimerPrefab = Kit.Prefab("Fragility_Timer", FragilityTimer);
			settings.textEffectPrefab = Kit.Prefab("Text_Effect", TextEffect);
			settings.glowEffectMaterial = Kit.Material("glow");
		}

		static partial void FillGroceryDrag(BAG_GroceryDrag drag)
		{
			drag.nonMultitouchDevices = new string[0];
			drag.noRotationPrefab = Kit.Prefab("No_Rotation", go => SpriteSize(go.AddComponent<PackedSprite>(), 1f, 1f));
		}

		// The groupings: groceries that touch in the bag give a bonus (and a medal where a shift asks for it).
		static partial void FillGroups(GroupingManager grouping)
		{
			grouping.groups = new[] {
				Group("Breakfast", 100, GroceryType.MILK, GroceryType.CEREAL),
				Group("Bananas", 100, GroceryType.BANANA_L, GroceryType.BANANA_R),
				Group("Picnic", 150, GroceryType.BAGUETTE, GroceryType.WATERMELON, GroceryType.OJ),
			};
			grouping.groups = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(grouping.groups, FrenzyGroups()));
		}

		static Group Group(string name, int bonus, params GroceryType[] types)
		{
			Group group = new Group { name = name, triggerVFXText = "Group." + name, scoreBonus = bonus };
			group.groceries.AddRange(types);
			group.ultimateBaggerBonus = bonus / 10;
			group.endlessRampageBonus = group.powerSurgeBonus = 5f;
			return group;
		}
		#endregion

		// A sprite on the object itself (Kit.Sprite makes a child).
		static T SpriteSize<T>(T sprite, float w, float h) where T : SpriteRoot
		{
			sprite.width = w;
			sprite.height = h;
			sprite.renderer.sharedMaterial = Kit.Material("sprites");
			return sprite;
		}
	}
}
