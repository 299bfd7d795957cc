/*
 * Keeps one System.Random on a lazily created component that survives scene loads, and exposes
 * static helpers that draw floats, decimals, ints, bools, vectors, colours, unique index sets,
 * strings and signs from it. Each helper reaches EnsureInstance before drawing, directly or
 * through GetFloat or GetInt, so no scene setup is needed. Range helpers take max before min, swap
 * reversed bounds and return the bound unchanged when both match. Vector and colour helpers are
 * built on GetFloat, one call per channel.
 */
using System;
using System.Collections.Generic;
using Random = System.Random;
using UnityEngine;

public class RandomController : MonoBehaviour
{
    /// <summary>
    /// The shared component every static method draws from; set by Awake, cleared by OnDestroy and
    /// filled on demand by EnsureInstance.
    /// </summary>
    private static RandomController s_Instance = null;
    private Random randomSystem;

    private void ForceStart()
    {
        // Guarded so the generator is built only once per component.
        if (randomSystem == null)
        {
            randomSystem = new Random();
        }
    }//ForceStart

    //---------------------------------------------------------------------------
    private void Awake()
    {
        // Whichever component awoke last becomes the shared instance, and DontDestroyOnLoad keeps
        // it alive across scene loads.
        s_Instance = this;
        DontDestroyOnLoad(gameObject);
        ForceStart();
    }//Awake

    private void OnDestroy()
    {
        // Clearing the reference makes the next static call build a fresh controller instead of
        // using a destroyed one.
        s_Instance = null;
    }//OnDestroy
    #region static methods
    //---------------------------------------------------------------------------
    private static void EnsureInstance()
    {
        if (s_Instance == null)
        {
            // Adding the component through the GameObject constructor runs Awake at once, so the
            // instance and its generator exist before GetComponent returns.
            s_Instance = new GameObject("RandomController", typeof(RandomController)).GetComponent<RandomController>();
        }
    }//EnsureInstance

    public static float GetFloat(float max = 1f, float min = 0f)
    {
        EnsureInstance();

        // Equal bounds return the bound itself without drawing, and reversed bounds are swapped,
        // so GetFloat(2, 10) and GetFloat(10, 2) draw from the same range.
        if (max == min)
        {
            return max;
        }
        
        if (max < min)
        {
            float temp = max;
            max = min;
            min = temp;
        }
        
        // NextDouble lies in [0, 1), so the result lies in [min, max): with max 10 and min 2, a
        // draw of 0.5 gives 0.5 * 8 + 2 = 6.
        return (float)s_Instance.randomSystem.NextDouble() * (max - min) + min;
    }//FloatGet

    public static decimal GetDecimal(decimal max = 1m, decimal min = 0m)
    {
        EnsureInstance();

        if (max == min)
        {
            return max;
        }

        if (max < min)
        {
            decimal temp = max;
            max = min;
            min = temp;
        }

        // Same scaling as GetFloat, with the double draw converted to decimal before it is scaled.
        return (decimal)s_Instance.randomSystem.NextDouble() * (max - min) + min;
    }//DecimalGet
    
    public static bool GetBool(float chance = .5f)
    {
        // GetFloat() draws from [0, 1), so a chance of 1 or more always gives true, and a chance
        // of 0 gives true only on an exact 0 draw.
        if (GetFloat() <= chance)
        {
            return true;
        }

        return false;
    }//GetBool

    public static int GetInt(int max, int min = 0)
    {
        EnsureInstance();
        
        if (max == min)
        {
            return max;
        }

        if (max < min)
        {
            int temp = max;
            max = min;
            min = temp;
        }
        // Random.Next excludes its upper bound: GetInt(5) returns 0 to 4, and GetInt(2, 7) swaps
        // to min 2, max 7 and returns 2 to 6.
        return s_Instance.randomSystem.Next(min, max);
    }//IntGet

    #region Vector3s

    public static Vector3 GetVec3(Vector3 max, Vector3 min)
    {
        EnsureInstance();

        // Unity's Vector3 equality is approximate, so nearly equal bounds also return max without
        // drawing; otherwise each axis is drawn separately.
        if (max == min)
        {
            return max;
        }

        return new Vector3(GetFloat(max.x, min.x), GetFloat(max.y, min.y), GetFloat(max.z, min.z));
    }

    public static Vector3 GetVec3(float max, float min = 0)
    {
        EnsureInstance();

        if (max == min)
        {
            return Vector3.one * max;
        }

        // Each axis gets its own draw from the same range, so the result is a random point in a
        // cube rather than a uniform scale.
        return new Vector3(GetFloat(max, min), GetFloat(max, min), GetFloat(max, min));
    }
    
    #endregion

    #region Vector2s
    
    public static Vector2 GetVec2(Vector2 max, Vector2 min)
    {
        EnsureInstance();

        if (max == min)
        {
            return max;
        }

        return new Vector2(GetFloat(max.x, min.x), GetFloat(max.y, min.y));
    }//vec2Get

    public static Vector2 GetVec2(float maxX, float maxY, float minX, float minY)
    {
        EnsureInstance();

        // No equality check is needed here, because GetFloat already returns the bound for any
        // axis whose two limits match.
        return new Vector2(GetFloat(maxX, minX), GetFloat(maxY, minY));
    }

    public static Vector2 GetVec2(float max, float min = 0f)
    {
        EnsureInstance();

        if (max == min)
        {
            return Vector2.one * max;
        }

        return new Vector2(GetFloat(max, min), GetFloat(max, min));
    }//vec2Get

    #endregion
    
    #region Vector 4/Colors
    
    public static Color GetColor(Color max, Color min)
    {
        EnsureInstance();

        if (max == min)
        {
            return max;
        }

        return new Color(GetFloat(max.r, min.r), GetFloat(max.g, min.g), GetFloat(max.b, min.b), GetFloat(max.a, min.a));
    }//vec4Get

    public static Color GetColor(float max, float min = 0f)
    {
        EnsureInstance();

        if (max == min)
        {
            // Alpha stays 1; only the red, green and blue channels are drawn.
            return new Color(max, max, max, 1f);
        }

        return new Color(GetFloat(max, min), GetFloat(max, min), GetFloat(max, min), 1f);
    }//vec4Get

    public static Color GetColorA(float max, float min = 0f)
    {
        EnsureInstance();

        if (max == min)
        {
            // Here alpha is drawn from the same range as the colour channels, and equal bounds put
            // max in all four.
            return new Color(max, max, max, max);
        }

        return new Color(GetFloat(max, min), GetFloat(max, min), GetFloat(max, min), GetFloat(max, min));
    }//vec4Get

    public static Color GetColorG(float max, float min = 0f)
    {
        EnsureInstance();

        if (max == min)
        {
            return new Color(max, max, max, 1f);
        }

        // One draw is shared by all three channels, so the colour is always a grey.
        float grey = GetFloat(max, min);
        return new Color(grey, grey, grey, 1f);
    }//vec4Get

    public static Color GetColorGA(float max, float min = 0f)
    {
        EnsureInstance();

        if (max == min)
        {
            return new Color(max, max, max, max);
        }

        float grey = GetFloat(max, min);
        // The grey shares one draw, while alpha gets a separate draw from the same range.
        return new Color(grey, grey, grey, GetFloat(max, min));
    }//vec4Get
    #endregion
    #endregion

    //---------------------------------------------------------------------------
    /// <summary>
    /// Gets itemCount random unique numbers in the range from 0 to maxNumber - 1.
    /// </summary>
    public static List<int> GetRandomUniqueNumbers(int maxNumber, int itemCount)
    {
        List<int> numbers = new List<int>();

        // Asking for more numbers than exist is clamped to all of them; a count of zero or less,
        // or a maxNumber of zero or less, returns an empty list.
        if (itemCount > maxNumber)
        {
            itemCount = maxNumber;
        }

        if (itemCount <= 0)
        {
            return numbers;
        }

        //fill the pool with every number below maxNumber.
        List<int> tempList = new List<int>();

        for (int i = 0; i < maxNumber; i++)
        {
            tempList.Add(i);
        }

        // Each pick removes its number from the pool, so no number repeats: with maxNumber 5 and
        // itemCount 2, the first index comes from GetInt(5) and the second from GetInt(4) over the
        // four numbers left.
        for (int i = 0; i < itemCount; i++)
        {
            int index = GetInt(tempList.Count);
            numbers.Add(tempList[index]);
            tempList.RemoveAt(index);
        }

        return numbers;
    }//GetRandomUniqueNumbers

    public static string GetString(int size)
    {
        string tempName = string.Empty;

        for (int i = 0; i < size; i++)
        {
            // GetInt excludes 90, so codes run from 48 to 89: 'Z' never appears, and the
            // punctuation codes between the digits and the capitals can. A size of zero or less
            // gives an empty string.
            tempName += ((char)GetInt(90, 48));//return a random character between '0' and 'Y'
        }

        return tempName;
    }

    public static int GetRandomSign()
    {
        // Minus one when the [0, 1) draw is at most 0.5, plus one otherwise.
        return GetBool(.5f) ? -1 : 1;
    }

}//class
