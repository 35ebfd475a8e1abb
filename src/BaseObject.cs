/*
 * Component holding two integers and a type string; its methods are empty.
 */
using UnityEngine;

public class BaseObject : MonoBehaviour 
{
	public int tag;
	public int flag;
	public string type = string.Empty;

	void Start()
	{
	}

	void Update()
	{
	}

}
