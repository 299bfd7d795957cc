/*
 * Extension methods on List<T> that pick at random through RandomController: one item, several
 * items at distinct positions, an item outside an exclusion set, or an item chosen by decimal,
 * float or int weights. Null or empty lists give default(T) or an empty list rather than an error.
 * The weighted overloads build a table of running totals, draw one number below the total and
 * return the item whose span holds it.
 */
using System.Collections.Generic;

public static class RandomExtensions
{
    #region Generic
    public static T GetRandom<T>(this List<T> list)
    {
        // default(T) is null for reference types, so callers cannot tell an empty list from a
        // stored null.
        if (list == null || list.Count == 0)
        {
            return default(T);
        }

        // GetInt(Count) returns an index from 0 to Count - 1.
        return list[RandomController.GetInt(list.Count)];
    }//T GetRandom

    public static List<T> GetRandom<T>(this List<T> list, int itemCount)
    {
        List<T> returnList = new List<T>();

        if (list == null || list.Count == 0)
        {
            return returnList;
        }

        if (itemCount > list.Count)
        {
            itemCount = list.Count;
        }

        // Draws from a copy so the caller's list is untouched; each drawn position is removed, so
        // no position is chosen twice, though equal values held at two positions can both come
        // back. A count of zero or less yields an empty list.
        List<T> tempList = new List<T>(list);
        for (int i = 0; i < itemCount; i++)
        {
            int index = RandomController.GetInt(tempList.Count);
            returnList.Add(tempList[index]);
            tempList.RemoveAt(index);
        }

        return returnList;
    }//T GetRandom

    /// <summary>
    /// Draws the whole list in random order and returns the first item not excluded, so an allowed
    /// item is found whenever the list holds one, even with an excluded value in it more than once.
    /// </summary>
    public static T GetRandomNot<T>(this List<T> list, List<T> exclude)
    {
        List<T> returnList = new List<T>();

        if (list == null || list.Count == 0)
        {
            return default(T);
        }

        // Each draw is looked up in exclude, so this overload needs a non-null exclude list.
        returnList = GetRandom(list, list.Count);

        for (int i = 0; i < returnList.Count; i++)
        {
            if (!exclude.Contains(returnList[i]))
            {
                return returnList[i];
            }
        }

        // Reached when every item in the list is excluded.
        return default(T);
    }//T GetRandomNot

    /// <summary>
    /// Same rule as the list overload: draw the whole list in random order and return the first
    /// item not excluded.
    /// </summary>
    public static T GetRandomNot<T>(this List<T> list, params T[] exclude)
    {
        List<T> returnList = new List<T>();

        if (list == null || list.Count == 0)
        {
            return default(T);
        }

        returnList = GetRandom(list, list.Count);

        for (int i = 0; i < returnList.Count; i++)
        {
            bool isExcluded = false;
            // Compared with the default equality comparer, which also handles null items; an empty
            // exclude array returns the first shuffled item.
            for (int j = 0; j < exclude.Length; j++)
            {
                if (EqualityComparer<T>.Default.Equals(exclude[j], returnList[i]))
                {
                    isExcluded = true;
                    break;
                }
            }

            if (!isExcluded)
            {
                return returnList[i];
            }
        }

        return default(T);
    }//T GetRandomNot

    public static T GetRandomWeighted<T>(this List<T> list, List<decimal> weights)
    {
        // The weight count must match the list count; a mismatch is logged and gives default(T).
        if (weights.Count != list.Count)
        {
            DebugTool.LogError("Bad weight list given! weights count: " + weights.Count + " expected size: " + list.Count);
            return default(T);
        }

        if (list.Count == 0)
        {
            return default(T);
        }

        // remap holds running totals with a leading 0, one entry more than weights: weights 1 and
        // 3 give 0, 1, 4, and item i owns the span from remap[i] to remap[i + 1].
        List<decimal> remap = new List<decimal>();
        decimal totalWeight = 0;
        remap.Add(0);

        for (int i = 0; i < weights.Count; i++)
        {
            totalWeight += weights[i];
            remap.Add(totalWeight);
        }

        // GetDecimal draws from [0, totalWeight); a total of 0 makes it return 0, which matches no
        // span.
        decimal r = RandomController.GetDecimal(totalWeight);
        for (int i = 0; i < weights.Count; i++)
        {
            // Both bounds are strict, so a zero-weight item never wins, and a draw landing exactly
            // on a running total, 0 included, matches nothing and falls through to the warning.
            // With totals 0, 1, 4, a draw of 2.5 picks item 1.
            if (remap[i + 1] > r && r > remap[i])
            {
                return list[i];
            }
        }

        // No span held the draw, so the first item is returned after a warning.
        DebugTool.LogWarning("Couldn't calculate proper random weighted list. Bad weight list? r: " + r);
        return list[0];
    }

    public static T GetRandomWeighted<T>(this List<T> list, List<float> weights)
    {
        if (weights.Count != list.Count)
        {
            DebugTool.LogError("Bad weight list given! weights count: " + weights.Count + " expected size: " + list.Count);
            return default(T);
        }

        if (list.Count == 0)
        {
            return default(T);
        }

        List<float> remap = new List<float>();
        float totalWeight = 0;
        remap.Add(0);

        for (int i = 0; i < weights.Count; i++)
        {
            totalWeight += weights[i];
            remap.Add(totalWeight);
        }

        // Same running-total table and strict span test as the decimal overload, on float values.
        float r = RandomController.GetFloat(totalWeight);
        for (int i = 0; i < weights.Count; i++)
        {
            if (remap[i + 1] > r && r > remap[i])
            {
                return list[i];
            }
        }

        DebugTool.LogWarning("Couldn't calculate proper random weighted list. Bad weight list? r: " + r);
        return list[0];
    }

    public static T GetRandomWeighted<T>(this List<T> list, List<int> weights)
    {
        if (weights.Count != list.Count)
        {
            DebugTool.LogError("Bad weight list given! weights count: " + weights.Count + " expected size: " + list.Count);
            return default(T);
        }

        if (list.Count == 0)
        {
            return default(T);
        }

        List<int> remap = new List<int>();
        int totalWeight = 0;
        remap.Add(0);

        for (int i = 0; i < weights.Count; i++)
        {
            totalWeight += weights[i];
            remap.Add(totalWeight);
        }

        // Draws an integer from 0 to totalWeight - 1, and the lower bound of each span is
        // inclusive here: weights 2 and 1 give totals 0, 2, 3, so draws 0 and 1 pick item 0 and
        // draw 2 picks item 1.
        int r = RandomController.GetInt(totalWeight);
        for (int i = 0; i < weights.Count; i++)
        {
            if (remap[i + 1] > r && r >= remap[i])
            {
                return list[i];
            }
        }

        DebugTool.LogWarning("Couldn't calculate proper random weighted list. Bad weight list? r: " + r);
        return list[0];
    }
    #endregion
}//class
