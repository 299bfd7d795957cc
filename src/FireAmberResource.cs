/*
 * A fire amber piece that flies out from where it first appears along an arc, then waits to be
 * gathered until its lifetime runs out. LateUpdate records the start point once. Update animates
 * only after that point is recorded, and only while the piece is not being gathered or presented.
 * Non-forced DestroySelf calls keep the piece in the world so the gather can be retried.
 */
using UnityEngine;

public class FireAmberResource : CollectibleResource
{
	[SerializeField] private BoxCollider myCollider;

	private Vector3 source = Vector3.zero;

	private Vector2 spawnOffset = Vector2.zero;

	private float lifeTime;

	private float totalLife;

	private Villager sourceVillager;

	private float curveHeight;

	private bool gotSource;

	public override bool AlwaysShowInterest()
	{
		return true;
	}

	public override void OnSetup()
	{
		lifeTime = 0f;
		// A new random landing offset and arc height are picked, and lifeTime 0 restarts the
		// flight.
		spawnOffset = RandomController.GetVec2(64f, -64f);
		curveHeight = RandomController.GetFloat(64f, 8f);
	}

	public override void OnPropertiesLoaded()
	{
		totalLife = properties.rechargeTime + RandomController.GetFloat(properties.rechargeTimeRand);
	}

	public override bool InteractWithObject(Vector3 source, InteractiveObject other, bool userInteraction)
	{
		bool accepted = base.InteractWithObject(source, other, userInteraction);
		if (accepted && other.ObjectType == "Villager")
		{
			sourceVillager = other as Villager;
		}
		return accepted;
	}

	protected override void DestroySelf(bool forced = false)
	{
		if (forced)
		{
			base.DestroySelf(forced);
			return;
		}
		// A non-forced destroy keeps the object, shown and free again, and restarts its flight
		// clock at 5 seconds when it is younger, so an aborted gather can retry.
		mySprite.enabled = true;
		objectInteracting = false;
		if (lifeTime <= 5f)
		{
			lifeTime = 5f;
		}
	}

	protected override void OnCollected(int count)
	{
		// On the first find the base class shows the discovery menu, so no pieces are spawned
		// here.
		if (!Collected())
		{
			return;
		}
		// Later finds scatter one prefab per unit gained, within 16 units, then remove the piece.
		for (int i = 0; i < count; i++)
		{
			GameObject go = Island.instance.CreatePrefab("fire_resourceCollected", "CraftingResources");
			go.transform.position = base.transform.position + (Vector3)RandomController.GetVec2(16f, -16f);
		}
		DestroySelf(forced: true);
	}

	private void Update()
	{
		if (!gotSource || objectInteracting || objectPresenting)
		{
			return;
		}
		if (lifeTime < 1f)
		{
			// For lifeTime 0 to 1 the piece slides to the offset while Sin lifts it; at 0.5 it
			// sits curveHeight above the straight line.
			Vector3 position = Vector3.Lerp(source, source + (Vector3)spawnOffset, lifeTime);
			position.y += Mathf.Sin(lifeTime * Mathf.PI) * curveHeight;
			base.transform.position = position;
		}
		else
		{
			base.transform.position = source + (Vector3)spawnOffset;
		}
		UpdateInterestRectPositionOnly();
		SetZ(0f);
		lifeTime += Time.deltaTime;
		if (lifeTime > totalLife)
		{
			if (sourceVillager != null)
			{
				sourceVillager.SetIdlePlan("shake_head", true);
				sourceVillager.ShowBubble("bad_action", 4.5f);
			}
			// Clearing the reference stops the villager's reaction from playing again.
			sourceVillager = null;
			DestroySelf(forced: true);
		}
	}

	private void LateUpdate()
	{
		if (!gotSource)
		{
			source = base.transform.position;
			gotSource = true;
		}
	}
}
