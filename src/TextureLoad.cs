using System;
using FormulaBase;
using UnityEngine;
using Object = System.Object;
using UnityEngine.UI;

/// <summary>
/// Counter of loads in progress; Add and Remove must be paired. Nothing stops it going below zero.
/// </summary>
public class TextureLoad : MonoBehaviour
{

    private int m_count = 0;
    
	// Use this for initialization
	void Start ()
	{
		
	}

    public int count
    {
        get
        {
            return m_count;
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Add()
    {
        m_count ++;
    }

    public void Remove()
    {
        m_count --;
    }
}
