/*
 * Plays a reward sequence for an unlocked item set on a UI overlay. Display fades in the
 * background and drops a pack into place, then enables the component so Update can wait for a tap
 * on the pack, or any key while a controller is active. OpenPartyPack plays the open animation,
 * spawns one preview object per named item and flies each along a Hermite spline to an anchor
 * chosen by its category. After another key press, HideScreenCoroutine sends the items to player
 * anchors or to the menu's character button, destroys them and reports the set name through the
 * callback. A shared prompt timer, ticked by Update or WaitForClick, reveals a touch or controller
 * continue prompt after an idle delay.
 */
using UnityEngine;
using System.Collections;

namespace Briteto
{
	public class ScreenPartyPack : MonoBehaviour
	{
		/// <summary>
		/// Receives the unlocked set's itemSetName once the hide sequence has finished.
		/// </summary>
		public delegate void PartyPackDeliveredCallback(string itemSetPurchased);

		// inspector-set values
		public GameObject partyPackItem;
		public UnityEngine.UI.Image background;
		public GameObject backgroundEffect;
		public Animator tapToContinueHand;
		public UnityEngine.UI.Image pressToContinueButtonGuide;
		public float fadeDuration = 0.5f;
		public float packTravelDuration = 1f, itemTravelDuration = 1f;
		public float splineTangentMagnitude = 25f;
		public float itemHideDuration = 0.25f, itemHideDelayIncrement = 0.1f;
		public float backgroundRotationSpeed = 10f;
		public float timeBeforePromptAppears = 5f;
		public int openPackParticleEmitCount = 100;
		/// <summary>
		/// Both arrays are indexed by the integer value of a CharacterCustomisationCategory, so
		/// every category in use must be below the array length. itemAnchorPoints are where items
		/// land on opening; playerItemAnchorPoints are where they go on close when not heading to
		/// the menu icon.
		/// </summary>
		public RectTransform[] itemAnchorPoints = new RectTransform[5], playerItemAnchorPoints = new RectTransform[5];
		public ParticleSystem[] openParticleEffects;

		public RectTransform rectTransform
		{
			get;
			private set;
		}

		/// <summary>
		/// Opaque colour captured in Awake; every background fade runs between this colour and a
		/// zero-alpha copy of it.
		/// </summary>
		private Color backgroundColor;
		private Vector3 packPosition;
		/// <summary>
		/// Reciprocal of the UI root's x scale, e.g. a root scale of 0.5 gives 2; it multiplies
		/// item preview scales and wobble amounts to cancel that root scale.
		/// </summary>
		private Vector3 uiInverseScale;
		private CharacterCustomisationItemSet itemSetToUnlock;
		/// <summary>
		/// Parallel to the item set's name and category arrays; slots for "None" or unloadable
		/// items stay null and are skipped when hiding.
		/// </summary>
		private GameObject[] setItems;
		private PartyPackDeliveredCallback onScreenClose;
		/// <summary>
		/// Seconds until the continue prompt shows. Zero means no countdown; a negative value means
		/// the countdown ran out and the prompt has not been hidden since.
		/// </summary>
		private float promptTimer;
		/// <summary>
		/// Handle of the running button-guide fade, kept so that a new fade can stop it first.
		/// </summary>
		private Coroutine colorTransitionCoroutine;
		private bool onCloseMoveToCharacterCustomisationMenuIcon;

		public void Awake()
		{
			// Captures the designed background colour and the resting pack position as fade and
			// travel targets, then disables the component so Update cannot open the pack until
			// DisplayCoroutine enables it.
			rectTransform = GetComponent<RectTransform>();
			backgroundColor = background.color;
			packPosition = partyPackItem.transform.localPosition;
			pressToContinueButtonGuide.enabled = false;
			this.enabled = false;
		}

		public void Start()
		{
			tapToContinueHand.gameObject.SetActive(false);
			pressToContinueButtonGuide.enabled = false;
		}

		/// <summary>
		/// Runs only between the end of DisplayCoroutine and the pack opening, and disables itself
		/// on the first qualifying press so OpenPartyPack starts once.
		/// </summary>
		public void Update()
		{
			UpdateShowPromptTimer();
			if (Input.anyKeyDown)
			{
				GameObject touchingItem = HelperFunctions.ObjectUnderClickUIOverlay();

				// With a controller active any key opens the pack; otherwise the press must land
				// on the pack object itself.
				if (touchingItem == partyPackItem ||
					FlipperManager.Instance.ControllerActive)
				{
					StartCoroutine(OpenPartyPack());
					this.enabled = false;
				}
			}
		}

		public void Display(CharacterCustomisationItemSet unlockedItemSet, PartyPackDeliveredCallback onClose, bool moveItemsToCharacterCustomisationMenuIcon = false)
		{
			// Keeps Update off while the intro plays.
			this.enabled = false;
			onScreenClose = onClose;
			backgroundEffect.transform.localScale = Vector3.one;
			backgroundEffect.SetActive(false);
			StartCoroutine(DisplayCoroutine(unlockedItemSet));
			onCloseMoveToCharacterCustomisationMenuIcon = moveItemsToCharacterCustomisationMenuIcon;
		}

		private IEnumerator DisplayCoroutine(CharacterCustomisationItemSet unlockedItemSet)
		{
			Color tempColor = backgroundColor;
			tempColor.a = 0f;
			background.color = tempColor;
			uiInverseScale = Vector3.one * (1f / UI.Instance.transform.localScale.x);

			Vector3 newPos = packPosition;
			// Starts the pack at a y equal to the screen rect's height so it falls from there to
			// its resting position.
			newPos.y = rectTransform.GetHeight();
			partyPackItem.transform.localPosition = newPos;

			partyPackItem.SetActive(true);

			Animator partyPackAnimator = partyPackItem.GetComponent<Animator>();

			itemSetToUnlock = unlockedItemSet;
			// Yielding each returned transition waits for that fade or move to finish before the
			// next step runs.
			yield return TransitionManager.StartTransition
			(
			delegate (object color) {
				background.color = (Color)color;
			},
			new object[] { tempColor, backgroundColor },
			fadeDuration,
			TransitionManager.TransitionSmooth
			);

			backgroundEffect.SetActive(true);
			backgroundEffect.GetComponent<RectTransform>().localScale = Vector3.zero;
			FlipperEffectManager.ScaleTo(this, backgroundEffect, Vector3.one, 0.15f, FlipperEffectManager.TransformData.TransitionType.Linear);

			FlipperAudioManager.Instance.PlaySound("CHR_fall");
			yield return TransitionManager.StartTransition
			(
			delegate (object position) {
				partyPackItem.transform.localPosition = (Vector3)position;
			},
			new object[] { newPos, packPosition },
			packTravelDuration,
			TransitionManager.TransitionExponential
			);

			FlipperAudioManager.Instance.PlaySound("OBJ_impact_PaddedMedium");
			partyPackAnimator.Play("PartyPackIdle");

			// Arms the prompt countdown and hands input to Update only after the pack has landed.
			promptTimer = timeBeforePromptAppears;
			this.enabled = true;
		}

		private IEnumerator OpenPartyPack()
		{
			ShowHideContinuePrompt(false, FlipperManager.Instance.ControllerActive);

			Animator partyPackAnimator = partyPackItem.GetComponent<Animator>();
			partyPackAnimator.Play("OpenPartyPack", 0, 0f);
			FlipperAudioManager.Instance.PlaySound("MU_sting_positive_long", 4);

			// Waits until the animator has left any transition, is in the OpenPartyPack state and
			// has played it through once (normalizedTime reaches 1).
			while (partyPackAnimator.IsInTransition(0) ||
				!partyPackAnimator.GetCurrentAnimatorStateInfo(0).IsName("OpenPartyPack") ||
				partyPackAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
				yield return null;

			partyPackItem.SetActive(false);
			for (int e = 0; e < openParticleEffects.Length; ++e)
				openParticleEffects[e].Emit(openPackParticleEmitCount);

			string[] itemNames = itemSetToUnlock.setItemNames;
			CharacterCustomisationCategory[] categories = itemSetToUnlock.itemCategories;
			// Uses the shorter of the two arrays so both can be indexed by i, e.g. 5 names and 4
			// categories give 4 items.
			int count = Mathf.Min(itemNames.Length, categories.Length);
			// Destroys objects left from an earlier opening before reallocating the array.
			if (setItems != null)
				CleanUpArray(ref setItems);
			setItems = new GameObject[count];
			for (int i = 0; i < count; ++i)
			{
				// A "None" name marks an empty slot; it and any failed load leave a null in
				// setItems.
				if ("None" == itemNames[i])
					continue;
				GameObject obj = Resources.Load<GameObject>(HelperFunctions.GetCustomisationCategoryResourcesPath(categories[i]) + itemNames[i]);
				if (null == obj)
				{
					Debug.LogError("Could not find item with name " + itemNames[i]);
					continue;
				}

				CharacterCustomisationItem itemData = obj.GetComponent<CharacterCustomisationItem>();
				if (itemData.previewMesh)
				{
					// use the appropriate preview mesh instead of that of the scene mesh.
					obj = Object.Instantiate(itemData.previewMesh);
				}
				else
				{
					obj = Object.Instantiate(obj);
				}
				// Parenting with worldPositionStays false places the item at this screen's origin,
				// at zero scale, before it grows on the way out.
				obj.transform.SetParent(transform, false);
				obj.transform.localScale = Vector3.zero;
				obj.transform.rotation = Quaternion.Euler(itemData.previewItemRotation);
				HelperFunctions.SetLayerRecursively(obj, "UIOverlay");

				if (obj.GetComponent<Pet>())
					obj.GetComponent<Pet>().HoldPos = true;

				if (itemData.objectData != null && 0 < itemData.objectData.Length)
				{
					HelperFunctions.ApplyMaterialsToPreviewItem(obj, itemData);
				}

				Vector3[] movePoints = new Vector3[2];
				// local positions bad. want world
				movePoints[0] = transform.TransformPoint(obj.transform.localPosition);
				movePoints[1] = transform.TransformPoint(itemAnchorPoints[(int)categories[i]].localPosition);
				Vector3[] tangents;
				CalculatePointTangents(movePoints, splineTangentMagnitude, out tangents);
				// Scales to the item's preview scale times uiInverseScale over half the travel
				// time, so the item reaches full size halfway along its path.
				FlipperEffectManager.ScaleTo(this, obj, itemData.previewItemScale * uiInverseScale, itemTravelDuration / 2f, FlipperEffectManager.TransformData.TransitionType.Exponential);
				// WobbleOnArrive runs when the spline completes.
				FlipperEffectManager.HermiteSpline(this, obj, movePoints, tangents, itemTravelDuration, WobbleOnArrive);
				setItems[i] = obj;
				// Staggers launches so all items start within one travel duration, e.g. 4 items
				// over 1 s launch 0.25 s apart; count is at least 1 whenever this body runs.
				yield return new WaitForSeconds(itemTravelDuration / count);
			}

			// Gives the last launched item time to finish its flight before input is watched
			// again.
			yield return new WaitForSeconds(itemTravelDuration);

			StartCoroutine(WaitForClick(HideScreen));
		}

		/// <summary>
		/// Restarts the prompt countdown and ticks it every frame itself, because Update was
		/// disabled when the pack opened; onClick runs on the first frame any key goes down.
		/// </summary>
		private IEnumerator WaitForClick(System.Action onClick)
		{
			promptTimer = timeBeforePromptAppears;
			while (!Input.anyKeyDown)
			{
				yield return null;
				UpdateShowPromptTimer();
			}
			onClick();
		}

		private void HideScreen()
		{
			StartCoroutine(HideScreenCoroutine());
		}

		private IEnumerator HideScreenCoroutine()
		{
			Color endColor = backgroundColor;
			endColor.a = 0f;

			// Shrinks the background effect and hides the prompt while the items leave.
			FlipperEffectManager.ScaleTo(this, backgroundEffect, 0f, 0.25f, FlipperEffectManager.TransformData.TransitionType.Linear);
			ShowHideContinuePrompt(false, FlipperManager.Instance.ControllerActive);

			ScreenMenu screenMenu = UI.Instance.ScreenMenu;
			// On the menu-icon path the menu is moved under the overlay canvas and shown with its
			// buttons disabled, and items wait one second before moving. Otherwise the background
			// fade starts without being awaited and runs alongside the item flights.
			if (onCloseMoveToCharacterCustomisationMenuIcon)
			{
				screenMenu.transform.SetParent(UI.Instance.canvasOverlay, false);
				screenMenu.ShowMenu();
				screenMenu.SetMenuButtonsEnabled(false);
				yield return new WaitForSeconds(1f);
			}
			else
			{
				TransitionManager.StartTransition
				(
				delegate (object color) {
					background.color = (Color)color;
				},
				new object[] { backgroundColor, endColor },
				fadeDuration,
				TransitionManager.TransitionSmooth
				);
			}

			// move to character button
			Vector3 goToPoint = screenMenu.ButtonCharacter.transform.position;

			for (int i = 0; i < setItems.Length; ++i)
			{
				if (null == setItems[i])
					continue;

				Vector3[] transitionPoints = new Vector3[2];
				// Local positions bad. want world
				transitionPoints[0] = transform.TransformPoint(setItems[i].transform.localPosition);
				// Each item goes either to the menu's character button or to the player anchor for
				// its category.
				transitionPoints[1] = onCloseMoveToCharacterCustomisationMenuIcon ? goToPoint : transform.TransformPoint(playerItemAnchorPoints[(int)itemSetToUnlock.itemCategories[i]].localPosition);
				Vector3[] tangents = new Vector3[2];
				// An upward start tangent and a downward end tangent make the path arc up and drop
				// onto its target.
				tangents[0] = Vector3.up;
				tangents[1] = -Vector3.up;
				// Item i is delayed by i * itemHideDelayIncrement; its ScaleTo passes it to
				// DestroyObject once it reaches zero.
				FlipperEffectManager.HermiteSpline(this, setItems[i], transitionPoints, tangents, itemHideDuration, OnMoveFinished, i * itemHideDelayIncrement);
				FlipperEffectManager.ScaleTo(this, setItems[i], 0f, itemHideDuration, FlipperEffectManager.TransformData.TransitionType.Exponential, DestroyObject, i * itemHideDelayIncrement);
				yield return null;
			}

			// Covers the last delayed item, e.g. 5 items, a 0.1 s increment and a 0.25 s duration
			// give a 0.75 s wait.
			yield return new WaitForSeconds(setItems.Length * itemHideDelayIncrement + itemHideDuration);

			// Hides the menu, re-enables its buttons after 0.1 s, returns it under the UI root and
			// moves ScreenMessages last among its siblings, then fades the background.
			if (onCloseMoveToCharacterCustomisationMenuIcon)
			{
				screenMenu.HideMenu(false);
				yield return new WaitForSeconds(0.1f);
				screenMenu.SetMenuButtonsEnabled(true);
				screenMenu.transform.SetParent(UI.Instance.transform, false);
				UI.Instance.ScreenMessages.transform.SetAsLastSibling();
				yield return TransitionManager.StartTransition
				(
				delegate (object color) {
					background.color = (Color)color;
				},
				new object[] { backgroundColor, endColor },
				fadeDuration,
				TransitionManager.TransitionSmooth
				);
			}

			// The callback fires before setItems is cleared and the component is disabled.
			if (this.onScreenClose != null)
				this.onScreenClose(itemSetToUnlock.itemSetName);

			// clean up data
			CleanUpArray(ref setItems);

			this.enabled = false;
		}

		/// <summary>
		/// Runs as each item arrives; only on the menu-icon path does it emit 15 particles and
		/// bounce the character button, once per item.
		/// </summary>
		private void OnMoveFinished(GameObject obj)
		{
			if (onCloseMoveToCharacterCustomisationMenuIcon)
			{
				UI.Instance.ScreenMenu.EmitCharacterButtonParticles(15);
				FlipperEffectManager.Bounce(this, UI.Instance.ScreenMenu.ButtonCharacter.gameObject, 1.1f, 0.1f, FlipperEffectManager.TransformData.TransitionType.Smooth);
			}
		}

		private void DestroyObject(GameObject obj)
		{
			Object.Destroy(obj);
		}

		private void WobbleOnArrive(GameObject obj)
		{
			// Multiplies the wobble's last two amounts by the inverse UI scale, matching the
			// compensation applied to item scales.
			float scaleSanitationInverse = uiInverseScale.x;
			FlipperEffectManager.Wobble(this, obj, 0.5f, 3f, 0.1f * scaleSanitationInverse, 0.3f * scaleSanitationInverse);
		}

		/// <summary>
		/// Destroys each element and nulls the caller's array through ref, so a later opening
		/// starts from null.
		/// </summary>
		private void CleanUpArray(ref GameObject[] items)
		{
			for (int i = 0; i < items.Length; ++i)
				Object.Destroy(items[i]);
			items = null;
		}

		/// <summary>
		/// Builds the start tangent from the horizontal part of the travel direction and the end
		/// tangent from its vertical part, each scaled by tangentMagnitude. For example, a
		/// direction of (2, -3, 0) with magnitude 25 gives (50, 0, 0) and (0, -75, 0), so the item
		/// leaves moving sideways and arrives moving vertically. Only the first two points are
		/// read.
		/// </summary>
		private void CalculatePointTangents(Vector3[] points, float tangentMagnitude, out Vector3[] tangents)
		{
			Vector3 dir = points[1] - points[0];
			Vector3 tanA, tanB;
			float dot;
			dot = Vector3.Dot(dir, Vector3.right);
			tanA = Vector3.right * (dot * tangentMagnitude);
			dot = Vector3.Dot(dir, Vector3.up);
			tanB = Vector3.up * (dot * tangentMagnitude);
			tangents = new Vector3[] { tanA, tanB };
		}

		private IEnumerator BackgroundRotation()
		{
			while (true)
			{
				// Turns about the z axis by backgroundRotationSpeed degrees per second, scaled by
				// Time.deltaTime so the rate does not depend on frame rate.
				backgroundEffect.transform.Rotate(Vector3.forward, backgroundRotationSpeed * Time.deltaTime);
				yield return null;
			}
		}

		private void UpdateShowPromptTimer()
		{
			// Counts down only while the timer is positive and shows the prompt on the frame it
			// crosses zero; the timer then stays at or below zero, so each countdown shows the
			// prompt once.
			if (promptTimer > 0f)
			{
				promptTimer -= Time.deltaTime;
				if (promptTimer <= 0f)
				{
					ShowHideContinuePrompt(true, FlipperManager.Instance.ControllerActive);
				}
			}
		}

		private void ShowHideContinuePrompt(bool show, bool usingController)
		{
			// Hiding clears the timer so a pending countdown cannot show the prompt again.
			if (!show)
				promptTimer = 0f;

			if (usingController)
			{
				// On the controller path the touch hand is sent its end trigger whenever its
				// animator is initialised.
				if (tapToContinueHand.isInitialized)
				{
					tapToContinueHand.SetTrigger("end");
				}

				// Skips the fade when hiding a guide that is already disabled.
				if (!show && !pressToContinueButtonGuide.enabled)
					return;

				pressToContinueButtonGuide.enabled = true;
				// Stops any fade in progress. The new one starts from the guide's current colour,
				// so a reversed fade carries on from where it was, over 0.15 s.
				if (colorTransitionCoroutine != null)
				{
					TransitionManager.StopTransition(colorTransitionCoroutine);
				}
				Color endColor = show ? Color.white : Color.clear;
				colorTransitionCoroutine = TransitionManager.StartTransition
				(
					delegate (object color)
					{
						pressToContinueButtonGuide.color = (Color)color;
					}
				,	new object[] { pressToContinueButtonGuide.color, endColor }
				,	0.15f
				,	TransitionCurve.LinearCurve
				,	1
				,	0f
				,	() =>
					{
						// Clears the handle when the fade completes so a later call does not try
						// to stop a finished transition.
						colorTransitionCoroutine = null;
					}
				);
			}
			else
			{
				pressToContinueButtonGuide.enabled = false;
				// The first show activates the hand object. Later calls reset both triggers before
				// setting one, so a stale trigger cannot fire after the intended one.
				if (!tapToContinueHand.gameObject.activeSelf && show)
				{
					tapToContinueHand.gameObject.SetActive(true);
				}
				else if (tapToContinueHand.isInitialized)
				{
					tapToContinueHand.ResetTrigger("restart");
					tapToContinueHand.ResetTrigger("end");
					string trigger = show ? "restart" : "end";
					tapToContinueHand.SetTrigger(trigger);
				}
			}
		}

		public void SetUsingController(bool usingController)
		{
			// A negative timer means the prompt is showing, so it is shown again in the style for
			// the new input device; otherwise the countdown carries on unchanged.
			if (promptTimer < 0f)
			{
				ShowHideContinuePrompt(true, usingController);
			}
		}
	}
}
