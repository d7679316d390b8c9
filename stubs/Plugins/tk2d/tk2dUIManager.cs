// Stand-in for 2D Toolkit (tk2d): tk2dUIManager, the self-creating UI input singleton.
using System;
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager instance;

	public bool inputEnabled = true;
	public event Action OnInputUpdate;

	public static tk2dUIManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<tk2dUIManager>();
				if (instance == null)
				{
					GameObject go = new GameObject("tk2dUIManager");
					instance = go.AddComponent<tk2dUIManager>();
				}
			}
			return instance;
		}
	}

	public bool InputEnabled
	{
		get { return inputEnabled; }
		set { inputEnabled = value; }
	}

	void Awake()
	{
		if (instance == null) instance = this;
		else if (instance != this) { Destroy(this); return; }
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		if (inputEnabled && OnInputUpdate != null) OnInputUpdate();
	}
}
