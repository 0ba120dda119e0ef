/*
 * Works as a loading indicator by pulsing the children of this object one at a time. Each child is
 * set to full scale, shrunk to 0.8 after 0.5 s, and then the next child follows. After the last
 * child it wraps to the first, and chained delayed callbacks repeat this for as long as the object
 * stays active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingAout : MonoBehaviour
{
    List<Transform> m_starTransList;
    int m_cur = 0;

    void Awake()
    {
        InitStarList();
    }

    // Use this for initialization
    void Start()
    {
        ScaleStarOneByOne();
    }
    #region Loading Start 转圈
    /// <summary>
    /// Children are captured once in Awake; children added later are never pulsed.
    /// </summary>
    void InitStarList()
    {
        m_starTransList = new List<Transform>();
        m_starTransList.Clear();
        int childCount = transform.childCount;
        for(int i=0;i<childCount;i++)
        {
            m_starTransList.Add(transform.GetChild(i));
        }
        m_cur = 0;
    }
    void ScaleStarOneByOne()
    {
        if (m_starTransList == null || m_starTransList.Count <= 0)
        {
            return;
        }
        // Wraps after the last child. For example, with 3 children m_cur runs 0, 1, 2, 0, and so
        // on.
        if (m_cur >= m_starTransList.Count)
        {
            m_cur = 0;
        }
        if (m_cur < 0 || m_cur >= m_starTransList.Count)
        {
            return;
        }
        Transform targetTrans = m_starTransList[m_cur];
        targetTrans.localScale = Vector3.one * 1f;
        // Leaves at most one pending delay, so only one pulse chain runs.
        StopAllCoroutines();
        AfterTime(0.5f, () =>
        {
            targetTrans.localScale = Vector3.one * 0.8f;
            m_cur++;
            ScaleStarOneByOne();
        });
    }
    #endregion
    #region 延时器
    public void AfterTime(float time, Action call = null)
    {
        StartCoroutine(DelayTimeBegin(time, call));
    }

    IEnumerator DelayTimeBegin(float time, Action callBack)
    {
        yield return new WaitForSeconds(time);
        if (callBack != null)
        {
            callBack();
        }
    }
    #endregion
}
