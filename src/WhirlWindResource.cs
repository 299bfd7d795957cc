/*
 * A drifting whirlwind resource with a 15 second life. It grows in over the first 0.5 s, holds
 * full size, shrinks over the last 0.5 s and then destroys itself. While nothing interacts with it
 * or presents it, it drifts randomly each frame and pushes overlapping villagers away. Collecting
 * it spawns collected-air prefabs. If it expires after a villager has interacted with it, that
 * villager shakes its head.
 */
using UnityEngine;

public class WhirlWindResource : CollectibleResource
{
    [SerializeField]
    private BoxCollider myCollider;

    private float lifeTime;

    /// <summary>
    /// The start scale is flat, so the grow-in rises from zero height to full height while
    /// narrowing from 1.5 to 1 in width.
    /// </summary>
    private Vector3 startScale = new Vector3(1.5f, 0f, 1f);

    private Vector3 endScale = new Vector3(1f, 1f, 1f);

    private Villager sourceVillager = null;

    public override void OnSetup()
    {
        lifeTime = 0f;
    }

    public override bool InteractWithObject(Vector3 source, InteractiveObject other, bool userInteraction)
    {
        bool result = base.InteractWithObject(source, other, userInteraction);
        if (result == true)
        {
            if (other.ObjectType == "Villager")
            {
                // Kept so this villager can react if the whirlwind expires.
                sourceVillager = other as Villager;
            }
        }
        return result;
    }

    protected override void DestroySelf(bool forced = false)
    {
        if (forced)
        {
            base.DestroySelf(forced);
        }
        else
        {
            // A non-forced destroy doesn't remove it; it is free again and jumps to the 14.5 s mark,
            // unless already past it, so it plays its shrink-out and expires.
            objectInteracting = false;
            if (lifeTime <= 14.5f)
            {
                lifeTime = 14.5f;
            }
        }
    }

    protected override void OnCollected(int count)
    {
        if (Collected() == true)
        {
            for (int i = 0; i < count; i++)
            {
                GameObject go = Island.instance.CreatePrefab("air_resourceCollected", "CraftingResources");
                go.transform.position = transform.position + (Vector3)RandomController.GetVec2(16, -16);
            }

            DestroySelf(true);
        }
    }

    private void Update()
    {
        // Interaction or presentation freezes scale, drift and the life timer, since lifeTime only
        // advances further down.
        if (objectInteracting == true || objectPresenting == true)
        {
            return;
        }

        float timePercent = 0f;
        if (lifeTime < 0.5f)
        {
            timePercent = lifeTime / 0.5f;
            transform.localScale = Vector3.Lerp(startScale, endScale, Utils.Smooth01(timePercent));
        }
        else if (lifeTime > 14.5f)
        {
            timePercent = (lifeTime - 14.5f) / 0.5f;
            transform.localScale = Vector3.Lerp(endScale, startScale, Utils.Smooth01(timePercent));
            // The push falls with the shrink, as it rose with the grow-in.
            timePercent = 1f - timePercent;
        }
        else
        {
            timePercent = 1f;
            transform.localScale = endScale;
        }

        System.Collections.Generic.List<Villager> villagers = VillagerManager.instance.villagers;

        for (int i = 0; i < villagers.Count; i++)
        {
            if (myCollider.bounds.Intersects(villagers[i].GetComponent<BoxCollider>().bounds))
            {
                Vector2 diff2D = villagers[i].transform.position - transform.position;
                // The push weakens with distance from the centre and reaches zero at 64 units. At
                // 24 units with timePercent 1 it is (64-24)*8 = 320 units per second. Only
                // villagers whose box collider overlaps are pushed.
                float repelForce = (64 - diff2D.magnitude) * timePercent * 8;

                if (repelForce > 0)
                {
                    villagers[i].transform.position += (Vector3)(diff2D.normalized * repelForce * Time.deltaTime);
                }
            }
        }

        transform.Translate((Vector3)(RandomController.GetVec2(32, 64, 0, -16) * Time.deltaTime), Space.World);
        UpdateInterestRectPositionOnly();
        SetZ(0);

        lifeTime += Time.deltaTime;
        if (lifeTime > 15f)
        {
            if (sourceVillager != null)
            {
                sourceVillager.SetIdlePlan("shake_head", true, true);
                sourceVillager.ShowBubble("bad_action", 4.5f);
            }
            sourceVillager = null;
            DestroySelf(true);
        }
    }
}
