/*
 * A plain C# singleton that keeps a list of pop-up transforms and raises OnAdded or OnRemoved as
 * they are added or removed. removeAll empties the list without raising any events.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopUpManager{
	
	private static PopUpManager m_instance = null;
	private List<Transform> viewList = new List<Transform>();
	public event Action<Transform> OnRemoved;
	public event Action<Transform> OnAdded;
	
	private PopUpManager() { }
	
	public static PopUpManager Instance {
		get { 
			if( m_instance == null ) { 
				m_instance = new PopUpManager(); 
			} 
			return m_instance; 
		}
	}
	
	public void removeAll(){
		viewList.Clear ();
	}
	
	public void removeView(Transform view){
		foreach(Transform t in viewList){
			if(t == view){
				viewList.Remove(view);
				if(OnRemoved != null){
					OnRemoved(view);
				}
				// Leaving the loop right after Remove is required, because continuing a foreach
				// over a changed List throws.
				break;
			}
		}
	}
	
	public void addView(Transform view){
		viewList.Add (view);
		if(OnAdded != null){
			OnAdded(view);
		}
	}
	
	public int getViewCount(){
		return viewList.Count;
	}
}
