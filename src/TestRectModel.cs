/*
 * RectModel adds and removes itself by id in TouchValidate's shared rect table, and TestRectModel
 * draws one button per registered entry, labelled with its id, that logs the rect when pressed.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class RectModel{
	public int id;
	public Rect rect;
	public bool isRegister = false;
	
	public RectModel(int id, Rect rect){
		this.id = id;
		this.rect = rect;
	}
	
	public int getID(){
		return id;
	}
	
	public Rect getRect(){
		return rect;
	}
	
	/// <summary>
	/// Does nothing if the id is already in the table, even under another instance, and isRegister
	/// is then left unchanged.
	/// </summary>
	public void Add(){
		if(!TouchValidate.getInstance().getListRect().ContainsKey(id)){
			TouchValidate.getInstance().getListRect().Add(id,this);
			isRegister = true;
		}
	}
	
	public void Remove(){
		if(TouchValidate.getInstance().getListRect().ContainsKey(id)){
			TouchValidate.getInstance().getListRect().Remove(id);
			isRegister = false;
		}
	}
}

public class TestRectModel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	void OnGUI(){
		Hashtable _tmp = TouchValidate.getInstance().getListRect();
		foreach(int key in _tmp.Keys){
			var value = (RectModel)_tmp[key];
			if(GUI.Button(value.rect, string.Empty + key)){
				Debug.Log("rect : " + value.rect + "   id : " + key);
			}
		}
	}
	
}
