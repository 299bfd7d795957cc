/*
 * Makes the braids crate rise into view once the "RedStatuePartA" flag is set, either at setup or
 * later through the flag event. A single coroutine stored in routine shows the sprite, focuses the
 * camera and sways the crate from hiddenPos to shownPos over 20 seconds. It then leaves the crate
 * usable for 300 seconds, waits until no villager is using it, and sways it back out of sight.
 * AdvanceState can cut this short at any point.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class BraidsCrate : InteractiveObject {

  [SerializeField]
  private Vector3 hiddenPos;

  [SerializeField]
  private Vector3 shownPos;

  private bool interactible = false;

  private Coroutine routine;

  /// <summary>
  /// If the flag is set and "braidsPlaced" is not, the animation starts at once. If both are set,
  /// nothing happens. If the flag is not yet set, this waits for the flag event.
  /// </summary>
  public override void OnSetup() {
    if (GameSave.HasTriggeredOnce("RedStatuePartA")) {
      DebugTool.LogWarning("we can add the braids");
      if (GameSave.HasTriggeredOnce("braidsPlaced")) {
        DebugTool.LogWarning("braids are already at the clothing hut");
      } else {
        DebugTool.LogWarning("bring in the braids");
        HandleTrigger("RedStatuePartA", false);
      }
    } else {
      EventManager.Game.FlagTriggered += HandleTrigger;
    }
  }

  private void OnDestroy() {
    base.OnDestroy();

    // Removing a handler that was never added is a no-op for C# events, so this is harmless when
    // setup took the flag branch.
    EventManager.Game.FlagTriggered -= HandleTrigger;
  }

  /// <summary>
  /// Ends the crate's appearance at once: stops any running animation, hides the sprite and returns
  /// the crate to hiddenPos. Clearing routine lets a later flag event play the animation again.
  /// </summary>
  public override bool AdvanceState(Villager source) {
    if (routine != null) {
      StopCoroutine(routine);
    }
    routine = null;
    interactible = false;
    DisablePointOfInterest();
    mySprite.enabled = false;
    transform.position = hiddenPos;

    return true;
  }

  private void HandleTrigger(string trigger, bool retrigger) {
    if (trigger == "RedStatuePartA") {
        // The routine guard keeps a repeated flag event from starting a second animation while one
        // is running.
        if (routine == null) {
          routine = StartCoroutine(DoAnimation());
        }
    }
  }

  public override bool InteractWithObject(Vector3 source, InteractiveObject other, bool userInteraction) {
    // The crate only accepts interactions between the end of the rise and the start of the
    // retreat.
    if (!interactible) {
      return false;
    }

    return base.InteractWithObject(source, other, userInteraction);
  }

  private IEnumerator DoAnimation() {
    float start = Time.time;
    float length = 20f;
    float end = start + length;

    float sway = 0f;

    mySprite.enabled = true;

    VillagerSelectionAndReportController.SelectedVillager = null;
    CameraController.instance.SetTarget(transform.position, 1.25f);

    while (Time.time < end) {
      float p = (Time.time - start) / length;
      // The sin(p*pi) envelope makes the sway zero at both ends. For example, at p=0.5 both sines
      // are 1, giving a 16-unit sideways offset and an 8-degree tilt.
      sway = Mathf.Sin(p * 5f * Mathf.PI) * Mathf.Sin(p * Mathf.PI) * 16f;
      transform.position = Vector3.Lerp(hiddenPos, shownPos, Utils.Pinch01(p, 1.5f)) + new Vector3(sway, 0f);
      transform.localRotation = Quaternion.Euler(0f, 0f, sway * 0.5f);
      // The z value is reapplied every frame because the position was just overwritten.
      SetZ(0f);
      UpdateInterestRectPositionOnly();

      yield return null;
    }

    interactible = true;
    transform.position = shownPos;
    transform.localRotation = Quaternion.identity;
    SetZ(0f);
    isPointOfInterest = true;
    UpdateInterestRect();

    yield return new WaitForSeconds(300);

    // Waits for every interacting villager to finish, so the crate is not pulled away while one is
    // using it.
    while (VillagerInteractingCount > 0) {
      yield return null;
    }

    interactible = false;
    DisablePointOfInterest();
    start = Time.time;
    end = start + length;

    while (Time.time < end) {
      float p = (Time.time - start) / length;
      sway = Mathf.Sin(p * 5f * Mathf.PI) * Mathf.Sin(p * Mathf.PI) * 16f;
      // This is the reverse path, with a different pinch value than the rise and with the tilt
      // mirrored.
      transform.position = Vector3.Lerp(shownPos, hiddenPos, Utils.Pinch01(p, 0.75f)) + new Vector3(sway, 0f);
      transform.localRotation = Quaternion.Euler(0f, 0f, -sway * 0.5f);
      SetZ(0f);
      UpdateInterestRectPositionOnly();

      yield return null;
    }

    routine = null;
    transform.position = hiddenPos;
    mySprite.enabled = false;
  }

}
