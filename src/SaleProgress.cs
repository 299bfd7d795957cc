/*
 * Serializable progress record for one sale: an id, three flags and a start time that defaults to
 * DateTime.MinValue.
 */
using System;

[Serializable]
public class SaleProgress
{
    public string id = string.Empty;

    public bool completed;
    
    public bool oneTime;
    
    public bool fromLink;

    public DateTime startTime = new DateTime();
}
