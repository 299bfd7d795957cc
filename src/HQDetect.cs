/*
 * Runs a CPU timing benchmark. The static StartTest goes through the instance registered in Awake,
 * and StartSceneTest reads its size from a UI input field. Both start a coroutine that first
 * builds strain random strings, each strain characters long. After yielding one frame, it times
 * strain × strain list searches for fresh random strings. The elapsed milliseconds go to the
 * optional callback and, if m_output is set, to the log. m_running rejects new tests until the
 * routine finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HQDetect : MonoBehaviour {

    public delegate void Result(double time);
    bool m_running;
    Result m_result;
    Coroutine m_routine = null;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; when it is null, the static StartTest does nothing
    /// and its callback never fires.
    /// </summary>
    static HQDetect s_instance = null;

    [SerializeField] bool m_output;
    [SerializeField] InputField m_strainInput;

    int m_strain = 100;

    DateTime m_startedAt = new DateTime(0);
    DateTime m_finishedAt = new DateTime(0);

    void Awake()
    {
        s_instance = this;
    }

    void OnDestroy()
    {
        s_instance = null;
    }

    public static void StartTest(int strain, Result result)
    {
        if(s_instance == null) { return; }
        s_instance.InternalStartTest(strain, result);
    }

    public void StartSceneTest()
    {
        if(m_strainInput == null) { return; }
        // The field text must parse as an integer, and that value is used both as the list size
        // and as the string length.
        int strain = int.Parse(m_strainInput.text);
        InternalStartTest(strain, null);
    }

    public void InternalStartTest(int strain, Result result)
    {
        // A call made while a test is running is dropped entirely, including its callback.
        if(m_running) { return; }
        m_running = true;
        m_strain = strain;
        m_result = result;
        if(m_routine != null)
        {
            StopCoroutine(m_routine);
        }
        m_routine =  StartCoroutine(StrainRoutine());
    }

    IEnumerator StrainRoutine()
    {    

        if(m_output)
            Output("Test starting...");

        List<string> testList = new List<string>();
        List<int> results = new List<int>();

        //Create some strings we can use for our test
        for(int i = 0; i < m_strain; i++)
        {
            string item = RandomString(m_strain);
            testList.Add(item);
        }

        // Yielding one frame moves the string-building setup out of the timed section, so only the
        // searches below are measured.
        yield return null;

        m_startedAt = DateTime.Now;

        if(m_output)
            Output("Test starting at: " + m_startedAt.ToLongTimeString());
        
        //Do the checks a lot until our strain value has been reached
        for(int i = 0; i < m_strain; i++)
        {
            // The work grows with the cube of strain. Each search builds a new string of length
            // strain, and a miss compares it against all strain entries. For example, strain 100
            // gives 10,000 searches over a 100-item list.
            for(int ii = 0; ii < m_strain; ii++)
            {
                results.Add(testList.IndexOf(RandomString(m_strain)));
            }
        }

        m_finishedAt = DateTime.Now;

        if(m_output)
         Output("Test finished, Time: " + m_finishedAt.Subtract(m_startedAt).TotalMilliseconds.ToString() + "ms");

        if(m_result != null)
        {
            // The timed loops never yield, so the whole measured section runs within a single
            // frame before the result is reported.
            m_result(m_finishedAt.Subtract(m_startedAt).TotalMilliseconds);
        }

        testList.Clear();
        testList = null;

        results.Clear();
        results = null;

        // Clearing both fields here is what lets the next InternalStartTest call run.
        m_routine = null;
        m_running = false;
    }

    string RandomString(int size)
    {
        string text = string.Empty;

        //Only 48 - 90 non special characters
        for(int i = 0; i < size; i++)
        {
            text += (char)(RandomController.GetInt(90, 48));
        }
        return text;
    }

    void Output(string text)
    {
        Debug.Log(text);
    }
}
