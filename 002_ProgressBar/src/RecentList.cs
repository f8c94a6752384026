/*
 * Keeps up to mMaxNum records, most recent first, saved as JSON under a PlayerPrefs key. For each
 * new record, findFuncGen builds a predicate that finds a matching existing record. That record is
 * removed before the new one is inserted at the front.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RecentList <T>
{
    private List<T> mRecord;
    private int mMaxNum;
    private string mSaveName;
    private Func<T, Predicate<T>> mFindFuncGen;


    public RecentList(string saveName,int maxNum, Func<T,Predicate<T>> findFuncGen)
    {
        string json = PlayerPrefs.GetString(saveName, string.Empty);

        T[] records = new T[0];
        // If parsing throws, the message is logged and the list starts empty; a null result also
        // gives an empty list.
        try
        {
            records = LitJson.JsonMapper.ToObject<T[]>(json);
        }
        catch(Exception e)
        {
            Debug.Log("加载最近记录出错:" + e.Message);
        }

        mRecord = records != null ? new List<T>(records) : new List<T>();
        mMaxNum = maxNum;
        mSaveName = saveName;
        mFindFuncGen = findFuncGen;
    }

    /// <summary>
    /// Example with max 3: [A, B, C] plus B gives [B, A, C]; adding D then gives [D, B, A, C],
    /// trimmed to [D, B, A]. Only one record is trimmed per call.
    /// </summary>
    public void AddRecord(T data)
    {
        Predicate<T> pre = mFindFuncGen(data);

        int index = mRecord.FindIndex(pre);
        if (index != -1)
        {
            mRecord.RemoveAt(index);
        }
        mRecord.Insert(0, data);

        if(mMaxNum < mRecord.Count)
        {
            mRecord.RemoveAt(mRecord.Count - 1);
        }
        string json = LitJson.JsonMapper.ToJson(mRecord);
        // Every AddRecord overwrites the stored JSON with the whole list.
        PlayerPrefs.SetString(mSaveName, json);
    }

    public int Count
    {
        get { return mRecord.Count; }
    }

    /// <summary>
    /// An index out of range returns default(T), which is null for reference types.
    /// </summary>
    public T GetRecord(int index)
    {
        if(index < 0 || mRecord.Count <= index)
        {
            return default(T);
        }
        return mRecord[index];
    }
}
