/*
 * Builds one composite Spine skin from per-group skin choices and applies it to the skeleton.
 * SetSlot records a skin for a named slot group, or a random entry of m_skins if the skeleton data
 * has no skin by that name. UpdateSlots then rebuilds in three steps: InternalStartNewSkin opens
 * an empty skin, InternalSetSlot copies matching attachments into it, and InternalFinishNewSkin
 * applies it. SetSlotColor and ToggleSlot change the live skeleton's slots directly, without a
 * rebuild.
 */
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

public class VillagerSlotController : MonoBehaviour {
  [SerializeField]
  private SkeletonAnimator m_skeleton;

  private Spine.Skin m_newSkin;
  /// <summary>
  /// True only between InternalStartNewSkin and InternalFinishNewSkin; UpdateSlots and ToggleSlot
  /// return early while it is set.
  /// </summary>
  private bool m_skinning;

  [SerializeField]
  private List<SlotEntry> m_slots = new List<SlotEntry>();
  [SerializeField]
  private List<string> m_skins = new List<string>();

  public List<string> GetSkins() {
    return m_skins;
  }

  public void SetSlot(string genericSlotName, string skin, bool autoUpdate = true) {
    var skins = new List<Skin>(m_skeleton.SkeletonDataAsset.GetSkeletonData(true).Skins);

    bool found = false;
    for (int i = 0; i < skins.Count; ++i) {
      if (skins[i].Name == skin) {
        found = true;
        break;
      }
    }

    if (!found) {
      skin = m_skins.GetRandom();
    }

    // Only the first group with a matching name is updated; an unknown name changes nothing but
    // still triggers the rebuild below.
    for (int i = 0; i < m_slots.Count; ++i) {
      if (m_slots[i].genericSlotName == genericSlotName) {
        m_slots[i].skin = skin;
        break;
      }
    }

    if (autoUpdate) {
      UpdateSlots();
    }
  }

  public void SetSlotColor(string genericSlotName, Color color) {
    for (int i = 0; i < m_slots.Count; ++i) {
      if (m_slots[i].genericSlotName == genericSlotName) {
        for (int j = 0; j < m_slots[i].list.Count; ++j) {
          var slot = m_skeleton.Skeleton.FindSlot(m_slots[i].list[j].slot);
          if (slot != null) {
            slot.SetColor(color);
          }
        }
      }
    }
  }

  [ContextMenu("Update Slots")]
  public void UpdateSlots() {
    if (m_skinning) return;

    InternalStartNewSkin();

    for (int i = 0; i < m_slots.Count; ++i) {
      var skin = m_slots[i].skin;
      // Groups with no skin chosen draw their attachments from "default".
      if (string.IsNullOrEmpty(skin)) {
        skin = "default";
      }
      for (int j = 0; j < m_slots[i].list.Count; ++j) {
        for (int k = 0; k < m_slots[i].list[j].attachment.Count; k++) {
          InternalSetSlot(m_slots[i].list[j].slot, m_slots[i].list[j].attachment[k], skin, m_slots[i].skinToAttachment);
        }
      }
    }

    InternalFinishNewSkin();
  }

  public void ToggleSlot(string genericSlotName, bool active) {
    if (m_skinning) return;
    for (int i = 0; i < m_slots.Count; ++i) {
      if (m_slots[i].genericSlotName == genericSlotName) {
        // Only groups in skin-to-attachment mode can be toggled; other groups are reported and
        // left alone.
        if (!m_slots[i].skinToAttachment) {
          DebugTool.LogError("Can't toggle slots directly controlled by skin", gameObject);
          break;
        }
        for (int j = 0; j < m_slots[i].list.Count; ++j) {
          var slot = m_skeleton.Skeleton.FindSlot(m_slots[i].list[j].slot);
          if (slot != null) {
            if (active) {
              // The group's skin name is used as the attachment name, since in this mode
              // attachments are named after skins.
              var at = m_skeleton.Skeleton.GetAttachment(m_slots[i].list[j].slot, m_slots[i].skin);
              if (at != null) {
                slot.Attachment = at;
              }
            } else {
              slot.Attachment = null;
            }
          }
        }
      }
    }
  }


  private void InternalStartNewSkin() {
    if (m_skinning) return;

    m_skinning = true;
    m_newSkin = new Skin(transform.name + "_skin");
  }

  private void InternalSetSlot(string slotName, string attachmentName, string skinName, bool skinToAttachment) {
    if (!m_skinning || m_newSkin == null) return;

    Attachment attachment = null;
    var skins = m_skeleton.Skeleton.Data.Skins.Items;

    int skinIdx = -1;
    // Items is the list's buffer, longer than its Count; only the first Count are skins.
    for (int i = 0; i < m_skeleton.Skeleton.Data.Skins.Count; ++i) {
      // In skin-to-attachment mode the first skin in the data is always taken, whatever skinName
      // is; otherwise the skin is found by name.
      if (skinToAttachment || skins[i].Name == skinName) {
        skinIdx = i;
        break;
      }
    }

    if (skinIdx >= 0) {
      int slotIdx = m_skeleton.skeleton.FindSlotIndex(slotName);

      if (slotIdx >= 0) {
        // In skin-to-attachment mode only the attachment named like the skin is copied; with
        // attachments "a" and "b" and skin "b", only "b" is added.
        if (!skinToAttachment || attachmentName == skinName) {
          attachment = skins[skinIdx].GetAttachment(slotIdx, attachmentName);

          if (attachment != null) {
            m_newSkin.AddAttachment(slotIdx, attachmentName, attachment);
          }
        }
      }
    }
  }

  private void InternalFinishNewSkin() {
    if (!m_skinning || m_newSkin == null) return;

    m_skeleton.Skeleton.SetSkin(m_newSkin);
    // Resets the skeleton to its setup pose so the slots show attachments from the new skin.
    m_skeleton.Skeleton.SetToSetupPose();

    m_newSkin = null;
    m_skinning = false;
  }
}
