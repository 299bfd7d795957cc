/*
 * Holds one ad network's settings, such as priority, hourly and daily caps, valid ad types,
 * platforms, arguments and extra-match lists; it has no logic of its own.
 */
using UnityEngine;
using System.Collections.Generic;


public class AdNetworkDefinition {

	public string 						name;
	public string						id;

	public bool 						active;
	public bool 						canCacheFromPlay;

	public int 							priority;
	public int 							maxPerHour;
	public int 							maxPerDay;
	public bool							manualInit;

	public List<string> 				validAdTypes;						// if this is in a list, it can be shown.
	public List<string> 				platforms;

	public Dictionary<string, object>	arguments = new Dictionary<string, object>();

	public List<string> 				extraMatch_Required = new List<string>();
	public List<string>					extraMatch_Passive = new List<string>();



	public AdNetworkDefinition() { }

}
