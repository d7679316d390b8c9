/*
 * Parses a post template row of four values in order, index, title, sender and content, and
 * exposes them read-only; PostData fills placeholders in the sender and content text.
 */
using UnityEngine;
using System.Collections.Generic;

public class PostTableData
{
    private int m_nPostIndex;
    private string m_sPostTitle;
    private string m_sSender;
    private string m_sContent;

    public PostTableData(List<object> values)
    {
        int i = 0;

        //m_nPostIndex
        this.m_nPostIndex = System.Convert.ToInt32( values[i++] );

        // Convert.ToString turns a null value into an empty string.
        this.m_sPostTitle = System.Convert.ToString(values[i++]);

        this.m_sSender = System.Convert.ToString(values[i++]);

        this.m_sContent = System.Convert.ToString(values[i++]);
    }

    public int postIDX
    {
        get { return this.m_nPostIndex; }
    }

    public string title
    {
        get { return this.m_sPostTitle; }
    }

    public string sender
    {
        get { return this.m_sSender; }
    }

    public string content
    {
        get { return this.m_sContent; }
    }
}
