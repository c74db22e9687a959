// Stand-in for Rotorz.Extras.Collections (Rotorz "Ordered Dictionary" for Unity, Asset Store): a
// dictionary that keeps its keys in insertion order, and the EditableEntry types its inspector
// uses (no editor here).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rotorz.Extras.Collections
{
    /// <summary>A dictionary whose Keys, Values and enumeration follow insertion order (kept as two serialized lists).</summary>
    [Serializable]
    public class OrderedDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        [SerializeField] private List<TKey> _keys = new List<TKey>();
        [SerializeField] private List<TValue> _values = new List<TValue>();

        public int Count
        {
            get { return _keys.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public ICollection<TKey> Keys
        {
            get { return _keys.AsReadOnly(); }
        }

        public ICollection<TValue> Values
        {
            get { return _values.AsReadOnly(); }
        }

        public TValue this[TKey key]
        {
            get
            {
                int index = IndexOf(key);
                if (index < 0)
                {
                    throw new KeyNotFoundException(key + " not found");
                }
                return _values[index];
            }
            set
            {
                int index = IndexOf(key);
                if (index < 0)
                {
                    Add(key, value);
                }
                else
                {
                    _values[index] = value;
                }
            }
        }

        private int IndexOf(TKey key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            return _keys.FindIndex(k => EqualityComparer<TKey>.Default.Equals(k, key));
        }

        public void Add(TKey key, TValue value)
        {
            if (IndexOf(key) >= 0)
            {
                throw new ArgumentException("An item with the same key has already been added: " + key);
            }
            _keys.Add(key);
            _values.Add(value);
        }

        public bool ContainsKey(TKey key) { return IndexOf(key) >= 0; }

        public bool TryGetValue(TKey key, out TValue value)
        {
            int index = IndexOf(key);
            value = index < 0 ? default : _values[index];
            return index >= 0;
        }

        public bool Remove(TKey key)
        {
            int index = IndexOf(key);
            if (index < 0)
            {
                return false;
            }
            _keys.RemoveAt(index);
            _values.RemoveAt(index);
            return true;
        }

        public void Clear()
        {
            _keys.Clear();
            _values.Clear();
        }

        public void Add(KeyValuePair<TKey, TValue> item) { Add(item.Key, item.Value); }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return TryGetValue(item.Key, out var v) && EqualityComparer<TValue>.Default.Equals(v, item.Value);
        }

        public bool Remove(KeyValuePair<TKey, TValue> item) { return Contains(item) && Remove(item.Key); }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            foreach (var pair in this)
            {
                array[arrayIndex++] = pair;
            }
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            for (int i = 0; i < _keys.Count; i++)
            {
                yield return new KeyValuePair<TKey, TValue>(_keys[i], _values[i]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>Inspector wrapper around a dictionary value (editor only).</summary>
    [Serializable]
    public abstract class EditableEntry<T>
    {
    }

    /// <summary>Names the EditableEntry type the inspector uses for a dictionary type (editor only).</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class EditableEntryAttribute : Attribute
    {
        public Type EntryType { get; private set; }

        public EditableEntryAttribute(Type entryType)
        {
            EntryType = entryType;
        }
    }
}
