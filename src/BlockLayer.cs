/*
 * Keeps one blocking layer made from the BlockLayer prefab. Show creates it, its Start records it,
 * and Remove destroys it at once or after a delay.
 */
using UnityEngine;

public class BlockLayer : MonoBehaviour {
	private static BlockLayer m_instance;
	
	void Start(){
		m_instance = this;
	}
	
	public static void Show(){
		Instantiate(Resources.Load<BlockLayer>("BlockLayer"));
	}
	
	public static void Remove(float delay = 0){
		if(m_instance){
			if(delay>0){
				m_instance.Invoke("Dispose",delay);
			}else{
				m_instance.Dispose();
			}
		}
	}
	public void Dispose()
	{
		Destroy (gameObject);
		if (m_instance == this)
			m_instance = null;
	}
}
