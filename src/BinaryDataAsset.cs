/*
 * Keeps records keyed by id and loads or saves them as one binary blob: a 32-bit record count
 * followed by each record's own bytes. LoadFromBuffer clears the dictionary, reads the count, then
 * creates each record with new TData, lets it read itself and files it under its id. SaveToFile
 * writes the count and then each value in dictionary order. The stream carries no per-record
 * length, so Serialize and DeSerialize of a record type must write and read exactly the same
 * bytes.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System;

public abstract class BinaryDataAsset<TKey>
{
    /// <summary>
    /// Each subclass's DeSerialize must set id, because LoadFromBuffer uses it as the key straight
    /// after reading.
    /// </summary>
    public TKey id;

    public abstract void Serialize(BinaryWriter bn);
    public abstract void DeSerialize(BinaryReader bn);
}

public class BinaryDataAssetDict<TKey, TData> where TData : BinaryDataAsset<TKey>, new()
{
    Dictionary<TKey, TData> dict = new Dictionary<TKey, TData>();

    public BinaryDataAssetDict()
    {

    }
    public void AddData(TData data)
    {
        // A record whose id is already present is ignored here; AddOrReplace overwrites it
        // instead.
        if (!dict.ContainsKey(data.id))
        {
            dict.Add(data.id, data);
        }
    }
    public void AddOrReplace(TData data)
    {
        if (dict.ContainsKey(data.id))
        {
            dict[data.id] = data;
        }
        else
        {
            dict.Add(data.id, data);
        }
    }
    public bool TryGetValue(TKey key, out TData data)
    {
        return dict.TryGetValue(key, out data);
    }


    public static BinaryDataAssetDict<TKey, TData> CreateFromTextAsset(TextAsset asset)
    {
        BinaryDataAssetDict<TKey, TData> res = new BinaryDataAssetDict<TKey, TData>();
        res.LoadFromBuffer(asset.bytes);

        return res;
    }

    public void LoadFromBuffer(byte[] bdata)
    {
        dict.Clear();

        MemoryStream ms = new MemoryStream(bdata, 0, bdata.Length);
		BinaryReader bdr = new BinaryReader(ms);

        int size = bdr.ReadInt32();
        for (int i = 0; i < size; ++i)
        {
            TData data = new TData();
            data.DeSerialize(bdr);
            // Unlike AddData, a repeated id in the buffer makes Dictionary.Add throw, which leaves
            // the records read so far in the dictionary.
            dict.Add(data.id, data);
        }
    }

    public void SaveToFile(string filename)
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter bdr = new BinaryWriter(ms);

        bdr.Write(dict.Count);
        foreach (TData data in dict.Values)
        {
            data.Serialize(bdr);
        }

        FileHelper.WriteAllBytes(filename,ms.ToArray());
    }

    public ICollection<TData> Values { get { return dict.Values; } }
    public ICollection<TKey> Keys { get { return dict.Keys; } }
}
