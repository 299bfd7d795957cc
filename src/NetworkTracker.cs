/*
 * Tracks network calls by listening to the EventManager.Networking start and finish events, which
 * are subscribed in Start and removed in OnDestroy. A start adds a running record unless that ID
 * is already running. A finish stamps the end time, moves the record to the expired list and drops
 * it from the running list. Update copies both counts and the running IDs into public fields every
 * frame. DontDestroyOnLoad keeps the tracker, and its record, across scene loads.
 */
using Perception;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NetworkTracker : MonoBehaviour
{
	/// <summary>
	/// Finished calls are only ever added here, so expiredCalls counts every call finished since
	/// the tracker was created.
	/// </summary>
	List<NetworkCalls> expired = new List<NetworkCalls>();
	List<NetworkCalls> current = new List<NetworkCalls>();

	public int runningCalls, expiredCalls;

	public List<string> runningIds = new List<string>();

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		EventManager.Networking.NetworkCallStarted += Networking_NetworkCallStarted;
		EventManager.Networking.NetworkCallFinished += Networking_NetworkCallFinished;
	}

    private void Networking_NetworkCallFinished(string callID, DateTime time)
    {
		bool found = false;
		int index = -1;
        for (int i = 0; i < current.Count; i++)
        {
            if(current[i].id == callID)
            {
				found = true;
				index = i;
				current[i].running = false;
				current[i].endTime = time;
				expired.Add(current[i]);
				break;
            }
        }

		// A finish for an ID that is not running, such as a second finish for the same call, is
		// only logged.
		if(!found)
        {
			DebugTool.LogError("network call ended without starting " + callID);
        }
		else
        {
			current.RemoveAt(index);
		}
    }

    private void Networking_NetworkCallStarted(string callID, DateTime time)
    {
		NetworkCalls network = new NetworkCalls();
		network.id = callID;
		network.startTime = time;
		network.running = true;

		bool found = false;
        for (int i = 0; i < current.Count; i++)
        {
            if(current[i].id == callID)
            {
				found = true;
				break;
            }
        }

        // A duplicate start is logged and dropped, so the first start time of that ID is kept.
        if (!found)
        {
			current.Add(network);
		}
        else
        {
			DebugTool.LogError("call with same ID already running" + callID);
        }
    }

    void OnDestroy()
	{
		EventManager.Networking.NetworkCallFinished -= Networking_NetworkCallFinished;
		EventManager.Networking.NetworkCallStarted -= Networking_NetworkCallStarted;
	}

	private void Update()
	{
		runningCalls = current.Count;
		expiredCalls = expired.Count;
		runningIds.Clear();
		for(int i = 0; i < current.Count; i++)
        {
			runningIds.Add(current[i].id);
		}
	}
}

public class NetworkCalls
{
	public string id;
	public DateTime startTime;
	public DateTime endTime;
	public bool running;
}
