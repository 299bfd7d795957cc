/*
 * Declares a Unity-serializable dictionary from string keys to AnimatorOverrideController values
 * by plugging a key/item pair class into the generic TinyDictionary base.
 */
using UnityEngine;

namespace TinyDictionary
{
    [System.Serializable]
    public class StringAnimatorOverrideControllerPair : IPair<string, AnimatorOverrideController>
    {
        /// <summary>
        /// SerializeField lets Unity serialize these private fields, and the properties expose
        /// them.
        /// </summary>
        [SerializeField] private string _key;
        public string key { get => _key; set => _key = value; }
        [SerializeField] private AnimatorOverrideController _item;
        public AnimatorOverrideController item { get => _item; set => _item = value; }
    }

    [System.Serializable]
    public class StringAnimatorOverrideController : TinyDictionary<string, AnimatorOverrideController, StringAnimatorOverrideControllerPair>
    {
        public StringAnimatorOverrideController() : base() { }
        /// <summary>
        /// Hands an existing instance to the base constructor.
        /// </summary>
        public StringAnimatorOverrideController(StringAnimatorOverrideController instance) : base(instance) { }
    }


}
