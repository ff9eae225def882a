/*
 * Lays out one party room for the World00 to World03 prefab classes; the theme only names the
 * root, so every room shares this layout. Build fills the PartyRoom and PartyButton fields with
 * children in a fixed order: room models, camera locator, mailboxes with balloon locators, twelve
 * party items and two characters. AddModel makes each visible child, AddCollider gives the
 * tappable ones a box, and AddPartyItem chooses an item's behaviour from its index.
 */
using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Shared part of the PartyRooms/&lt;Theme&gt;_PartyRoom builders: the room below the levels,
	/// its camera locator, the mailbox with its balloon locators (PartyButton), a party item for
	/// each present of a world (every fifth level of 60: twelve) and two party characters.
	/// </summary>
	public static class PartyRoomPrefabBuilder
	{
		/// <summary>
		/// Sizes both the balloon locator array and the party item array, so the two always have
		/// equal length.
		/// </summary>
		private const int PARTY_ITEM_COUNT = 12;
		private const int WORLD_COUNT = 4;

		public static GameObject Build(FlipperLevelManager.LevelTheme theme)
		{
			GameObject root = new GameObject(theme + "_PartyRoom");
			// Away from the level, which stays loaded behind the room.
			root.transform.position = new Vector3(0f, -100f, 0f);
			PartyRoom room = root.AddComponent<PartyRoom>();

			AddModel(root.transform, "Room", new Vector3(0f, 5f, 2f));
			room.CameraLocator = UIBuilder.AddChild(root.transform, "CameraLocator", new Vector3(0f, 5f, 0f)).transform;
			AddModel(root.transform, "PartySign", new Vector3(0f, 10f, 1f)).AddComponent<LookAtTransform>();

			// The mailbox of every world; PartyButton shows the current one.
			PartyButton partyButton = UIBuilder.AddChild(root.transform, "PartyButton", new Vector3(-8f, 7.5f, 1f)).AddComponent<PartyButton>();
			partyButton.MailBoxes = new GameObject[WORLD_COUNT];
			partyButton.WorldBalloonPrefabs = new GameObject[WORLD_COUNT];
			for (int i = 0; i < WORLD_COUNT; i++)
			{
				partyButton.MailBoxes[i] = AddModel(partyButton.transform, "Mailbox_World_0" + i, Vector3.zero);
				// Every world gets the same PartyBalloon asset; Resources.Load returns null if it
				// is missing.
				partyButton.WorldBalloonPrefabs[i] = Resources.Load<GameObject>("Prefabs/PartyBalloon");
			}
			partyButton.BalloonLocators = new GameObject[PARTY_ITEM_COUNT];
			for (int i = 0; i < PARTY_ITEM_COUNT; i++)
			{
				// Locators step 1.4 along x, from index 0 at x 0 to index 11 at x 15.4, and are
				// named BalloonLocator_00 to BalloonLocator_11.
				partyButton.BalloonLocators[i] = UIBuilder.AddChild(partyButton.transform, "BalloonLocator_" + i.ToString("00"), new Vector3(i * 1.4f, 2f, 0.5f));
			}
			partyButton.MusicNotes = UIBuilder.AddParticles(partyButton.transform, "MusicNotes", new Vector3(0f, 3f, 0f));

			// Two rows of six items, one kind of touch action after another.
			room.PartyItems = new BasePartyItem[PARTY_ITEM_COUNT];
			for (int i = 0; i < PARTY_ITEM_COUNT; i++)
			{
				// Integer division picks the row and the remainder picks the column: i = 7 gives x
				// = -6.25 + 1 * 2.5 = -3.75 and y = 4, so the columns run from -6.25 to 6.25.
				room.PartyItems[i] = AddPartyItem(root.transform, i, new Vector3(-6.25f + (i % 6) * 2.5f, (i / 6) * 4f, 0f));
			}

			room.PartyCharacters = new PartyCharacter[2];
			for (int i = 0; i < room.PartyCharacters.Length; i++)
			{
				// Character 0 stands at x -9 and character 1 at x 9, one on each side of the
				// items.
				GameObject characterObject = AddModel(root.transform, "PartyCharacter_" + i, new Vector3(-9f + i * 18f, 0f, -1f));
				PartyCharacter character = characterObject.AddComponent<PartyCharacter>();
				character.CharacterAnimator = characterObject.AddComponent<Animator>();
				AddCollider(characterObject, new Vector3(1.6f, 3f, 1.6f));
				room.PartyCharacters[i] = character;
			}
			return root;
		}

		private static BasePartyItem AddPartyItem(Transform parent, int index, Vector3 position)
		{
			GameObject itemObject = AddModel(parent, "PartyItem_" + index.ToString("00"), position);
			AddCollider(itemObject, new Vector3(2.2f, 3f, 2.2f));
			// The kind cycles every four items, not every row: items 0, 4 and 8 bounce, 1, 5 and 9
			// wobble, 2, 6 and 10 shrink, and 3, 7 and 11 play particles.
			switch (index % 4)
			{
				case 0:
					BouncePartyItem bounceItem = itemObject.AddComponent<BouncePartyItem>();
					bounceItem.BounceObject = itemObject;
					bounceItem.PartyItemParticles = UIBuilder.AddParticles(itemObject.transform, "PartyItemParticles", Vector3.up * 3f);
					return bounceItem;
				case 1:
					WobblePartyItem wobbleItem = itemObject.AddComponent<WobblePartyItem>();
					wobbleItem.PlayBounce = true;
					return wobbleItem;
				case 2:
					ShrinkPartyItem shrinkItem = itemObject.AddComponent<ShrinkPartyItem>();
					shrinkItem.ItemAnimation = itemObject.AddComponent<Animation>();
					shrinkItem.ScaleItems = new[] { AddModel(itemObject.transform, "ScaleItem_0", new Vector3(-0.6f, 2.5f, 0f)).transform, AddModel(itemObject.transform, "ScaleItem_1", new Vector3(0.6f, 2.5f, 0f)).transform };
					return shrinkItem;
				default:
					ParticleAnimationPartyItem particleItem = itemObject.AddComponent<ParticleAnimationPartyItem>();
					particleItem.PropAnimator = itemObject.AddComponent<Animator>();
					particleItem.AnimationParticles = UIBuilder.AddParticles(itemObject.transform, "AnimationParticles", Vector3.up * 2f);
					particleItem.PropParticles = new[] { UIBuilder.AddParticles(itemObject.transform, "PropParticles", Vector3.up * 3f) };
					return particleItem;
			}
		}

		private static GameObject AddModel(Transform parent, string name, Vector3 localPosition)
		{
			GameObject model = UIBuilder.AddChild(parent, name, localPosition);
			model.AddComponent<MeshRenderer>();
			return model;
		}

		/// <summary>
		/// Taps find the object by its collider, standing on its base.
		/// </summary>
		private static void AddCollider(GameObject target, Vector3 size)
		{
			BoxCollider collider = target.AddComponent<BoxCollider>();
			// Centring the box at half its height puts its bottom at the object's origin: a height
			// of 3 gives a center y of 1.5, so the box spans 0 to 3.
			collider.center = new Vector3(0f, size.y * 0.5f, 0f);
			collider.size = size;
		}
	}
}
