using UnityEngine;

public class Cupcake : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onCupcakeClicked;
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Does nothing when no listener is attached; listeners receive this cupcake's GameObject.
	/// </summary>
	public void OnCupcakeClick()
	{
      if (onCupcakeClicked != null)
        {
            onCupcakeClicked(gameObject);
        }
	}
}
