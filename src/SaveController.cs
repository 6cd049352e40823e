/*
 * Provides static string, int and float dictionaries keyed by name. Every Awake replaces them with
 * empty ones, so earlier values are dropped when a new instance wakes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveController : MonoBehaviour
{
    public static SaveController main;
    public static Dictionary<string, string> strings;
    public static Dictionary<string, int> ints;
    public static Dictionary<string, float> floats;

    public void Awake()
    {
        main = this;
        strings = new Dictionary<string, string>();
        ints = new Dictionary<string, int>();
        floats = new Dictionary<string, float>();
    }
}
