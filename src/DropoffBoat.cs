/*
 * Carries a batch of villagers by boat from m_source to m_destination, lets them walk off one at a
 * time, then sails back and hides the boat. Setup starts a drop at once, or, while a drop is
 * running, hides the batch under m_tempHide and adds it to m_queue. When a trip ends, the routine
 * calls Setup on the first queued batch. The game state set at the first drop is cleared only when
 * no batch is left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DropoffBoat : MonoBehaviour
{
    [SerializeField]
    protected GameObject[] m_holders;
    
    [SerializeField]
    protected int[] m_holderLayer;

    [SerializeField]
    protected Vector3 m_destination;

    [SerializeField]
    protected Vector3 m_source;

    [SerializeField]
    protected Transform m_tempHide;

    [SerializeField]
    protected GameObject m_boat;

    [SerializeField]
    protected float m_speed = 20f;

    /// <summary>
    /// Villagers still aboard on the current trip. This is the list object passed to Setup, and the
    /// routine empties it as villagers leave.
    /// </summary>
    protected List<Villager> m_villagers = new List<Villager>();

    /// <summary>
    /// Batches waiting for the boat, oldest first, matched by list reference.
    /// </summary>
    protected List<List<Villager>> m_queue = new List<List<Villager>>();

    protected bool m_active = false;

    protected Coroutine m_routine = null;

    protected Vector3 m_delta = Vector3.zero;

    protected float m_magnitude;

    protected Vector3 m_pos = Vector3.zero;

    public bool Active()
    {
        return m_active;
    }

    void Awake()
    {
        m_boat.SetActive(false);
    }

    public void Setup(List<Villager> villagers)
    {
        for (int i = 0; i < villagers.Count; i++)
        {
            villagers[i].Sleep = true;
        }

        // When the routine starts the next batch with Setup(m_queue[0]), this removes that batch
        // from the queue, so it is not run twice.
        int queueIndex = this.m_queue.IndexOf(villagers);
        if (queueIndex >= 0)
        {
            this.m_queue.RemoveAt(queueIndex);
        }

        // The routine clears m_routine and m_active just before it calls Setup, so that call
        // boards the batch instead of queueing it again.
        if (m_active || m_routine != null)
        {
            DebugTool.Log("DropoffBoat: already active so queueing...");
            m_queue.Add(villagers);

            for (int i = 0; i < villagers.Count; i++)
            {
                villagers[i].transform.SetParent(m_tempHide, true);
                villagers[i].transform.localPosition = Vector3.zero;
                villagers[i].gameObject.SetActive(false);
            }

            return;
        }

        m_active = true;
        GameController.UpdateGameState(true);

        this.m_villagers = villagers;

        for (int i = 0; i < villagers.Count; i++)
        {
            SetupVillager(villagers[i], i);
        }

        this.m_routine = StartCoroutine(dropoffRoutine());
    }

    /// <summary>
    /// Counts villagers in queued batches plus those still aboard the current boat.
    /// </summary>
    public int GetVillagerCount()
    {
        int count = 0;
        for (int i = 0; i < m_queue.Count; i++)
        {
            count += m_queue[i].Count;
        }

        return count + m_villagers.Count;
    }

    /// <summary>
    /// Parents the villager to the boat origin, then to holder slot index if both holder arrays
    /// reach that far. Any villager beyond the slots stays at the boat origin with its sorting
    /// order unchanged.
    /// </summary>
    protected virtual void SetupVillager(Villager villager, int index)
    {
        villager.gameObject.SetActive(true);
        villager.transform.SetParent(transform, true);
        villager.transform.localPosition = Vector3.zero;
        villager.SubUpdate();
        if (index < m_holders.Length && index < m_holderLayer.Length)
        {
            villager.transform.SetParent(m_holders[index].transform);
            villager.transform.position = m_holders[index].transform.position;
            villager.SetSortingOrder(m_holderLayer[index]);
        }
    }

    protected IEnumerator dropoffRoutine()
    {
        transform.position = m_source;
        m_boat.SetActive(true);
        VillagerSelectionAndReportController.SelectedVillager = null;
        CameraController.instance.SetCameraLock(true);
        CameraController.instance.SetTarget(m_destination);

        // The boat waits until the camera has reached the destination, then unlocks the camera.
        while (CameraController.instance.TargetActive(32f))
        {
            yield return null;
        }
        CameraController.instance.SetCameraLock(false);

        m_delta = m_destination - transform.position;

        // Stops within sqrt(32), about 5.7 units. Each step moves min(distance, m_speed) units per
        // second, so the boat slows on the last stretch. With m_speed 20 and 10 units left, it
        // moves 10 units per second.
        while (m_delta.sqrMagnitude > 32f)
        {
            m_delta = m_destination - transform.position;
            m_magnitude = m_delta.magnitude;
            m_pos = transform.position;
            m_pos += (m_delta / m_magnitude) * Mathf.Min(m_magnitude, m_speed) * Time.deltaTime;
            transform.position = m_pos;

            yield return null;
        }

        while (m_villagers.Count > 0)
        {
            Villager drop = m_villagers[0];
            m_villagers.RemoveAt(0);
            // Villagers leave front to back, each waiting for the previous walk-off coroutine to
            // end.
            yield return StartCoroutine(AppearifyVillager(drop, m_villagers.Count));
        }

        yield return new WaitForSeconds(1f);

        m_delta = m_source - transform.position;

        while (m_delta.sqrMagnitude > 32f)
        {
            m_delta = m_source - transform.position;
            m_pos = transform.position;
            // The return trip keeps a constant m_speed, with no slowdown.
            m_pos += (m_delta.normalized) * m_speed * Time.deltaTime;
            transform.position = m_pos;

            yield return null;
        }
        m_boat.SetActive(false);
        m_routine = null;
        m_active = false;

        if (m_queue.Count > 0)
        {
            Setup(m_queue[0]);
        }
        else
        {
            GameController.UpdateGameState(false);
        }
    }

    protected virtual IEnumerator AppearifyVillager(Villager villager, int index)
    {
        // Syncs the villager's position and map node to its spot on the boat, wakes it and starts
        // the walk-off plan. After one second it moves under the shared villager holder and goes
        // back to sorting order 0.
        villager.SetPosition(villager.transform.position);
        villager.UpdateCurrentNode();
        villager.Sleep = false;
        villager.SetIdlePlan("boat_walkoff", true, true);
        yield return new WaitForSeconds(1f);
        villager.transform.SetParent(VillagerManager.instance.villagerHolder, true);
        villager.SetSortingOrder(0);

        EventManager.Game.OnVillagersUpdated();
    }
}
