/*
 * Keeps idle copies of a template as inactive children of this object and hands them out from the
 * end of ObjList. The list therefore holds only idle objects, and the most recently returned one
 * is reused first. Awake builds PoolSize copies, and any GetNextObj overload creates one more when
 * the pool is empty. AddObj or AddObjTf puts an object back.
 */
using System.Collections.Generic;
using UnityEngine;

//메모리풀
/*
 * 기본오브젝트 존재 : 
 * 해당 여부에 따라 추가 및 삭제
 * 기본오브젝트 활성화 사용으로 변경되며 리스트에서 제거
 * 활성화 비활성화로 관리함으로 부모자식으로 중첩되면 안되며 따로 관리
 */
public class MemoryPool : MonoBehaviour {

	public GameObject  Template = null;
	public int PoolSize = 0;

	[HideInInspector]
	public List<GameObject> ObjList = null;

    [SerializeField]
    bool m_DivCheck;

	Transform Tf = null;

	void Awake(){
		// Tf must be set before MakePool, because NewActiveObj parents each copy to it.
		Tf = this.transform;
		MakePool();

        if (m_DivCheck)
        {
            DivideTransform(); 
        }
	}

	public void MakePool(){
		if (Template == null) {
			// With no template, nothing is created and the existing list is left untouched.
			Log_Controller.ErLog ("Error : MakePool name - "+this.gameObject.name);
			return;
		}

        // Rebuilding drops earlier entries from the list without destroying their objects.
        ObjList.Clear();

		for (int i = 0; i < PoolSize; i++) {
            GameObject obj = NewActiveObj();
            obj.SetActive(false);
            ObjList.Add(obj);
        }
	}
    public int GetListCount()
    {
        return ObjList.Count;
    }

    public void DivideTransform()
    {
        // Divides each idle object's x and y by 100, sets z to 1 and resets scale, so (250, -300,
        // 5) becomes (2.5, -3, 1). Copies added later by MakeAddObj are not adjusted.
        for(int i = 0; i < ObjList.Count; i++)
        {
            ObjList[i].transform.position = new Vector3(ObjList[i].transform.position.x / 100,
                                                        ObjList[i].transform.position.y / 100, 1f);
            ObjList[i].transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

     public void MakeAddObj()
     {
         GameObject obj = NewActiveObj();
         obj.SetActive (false);
         ObjList.Add (obj);
        Log_Controller.Log("MakeAddObj - Name : " + this.gameObject.name);
     }

    public GameObject NewActiveObj()
    {
        GameObject obj = Instantiate<GameObject>(Template);
        obj.transform.SetParent(Tf);
        return obj;
    }

	/// <summary>
	/// Pops the last idle object, places it at pos with identity rotation and activates it; the
	/// pool stops tracking it until it is handed back.
	/// </summary>
	public GameObject GetNextObj(Vector3 pos){
		if (ObjList.Count.Equals (0)){
			MakeAddObj ();
		} 

		GameObject obj;
		int index = ObjList.Count - 1;
		ObjList [index].transform.position = pos;
        ObjList[index].transform.rotation = Quaternion.identity;
        ObjList [index].SetActive (true);
		obj = ObjList [index];
		ObjList.RemoveAt (index);
		return obj;
	}

    /// <summary>
    /// Same as above, except obj_Act decides whether the object starts active.
    /// </summary>
    public GameObject GetNextObj(Vector3 pos, bool obj_Act) {
        if (ObjList.Count.Equals(0)) {
            MakeAddObj();
        }

        GameObject obj;
        int index = ObjList.Count - 1;
        ObjList[index].transform.position = pos;
        ObjList[index].transform.rotation = Quaternion.identity;
        ObjList[index].SetActive(obj_Act);
        obj = ObjList[index];
        ObjList.RemoveAt(index);
        return obj;
    }

	public GameObject GetNextObj(Vector2 pos){
		if (ObjList.Count.Equals (0)){
			MakeAddObj ();
		} 

		GameObject obj;
		int index = ObjList.Count - 1;
		// Keeps the object's own z and sets only x and y.
		ObjList [index].transform.position = new Vector3(pos.x, pos.y, ObjList[index].transform.position.z);
        ObjList[index].transform.rotation = Quaternion.identity;
        ObjList [index].SetActive (true);
		obj = ObjList [index];
		ObjList.RemoveAt (index);
		return obj;
	}
    public GameObject GetNextObj(Vector3 pos, Vector3 scale)
    {
        if (ObjList.Count.Equals(0))
        {
            MakeAddObj();
        }

        GameObject obj;
        int index = ObjList.Count - 1;
        ObjList[index].transform.position = pos;
        ObjList[index].transform.rotation = Quaternion.identity;
        ObjList[index].transform.localScale = scale;
        ObjList[index].SetActive(true);
        obj = ObjList[index];
        ObjList.RemoveAt(index);
        return obj;
    }
    public GameObject GetNextObj(Vector3 pos, Quaternion rot)
    {
        if (ObjList.Count.Equals(0))
        {
            MakeAddObj();
        }

        GameObject obj;
        int index = ObjList.Count - 1;
        ObjList[index].transform.position = pos;
        ObjList[index].transform.rotation = rot;
        ObjList[index].SetActive(true);
        obj = ObjList[index];
        ObjList.RemoveAt(index);
        return obj;
    }

    /// <summary>
    /// Leaves the position as it was, so callers set it after activation.
    /// </summary>
    public GameObject GetNextObj(){
		if (ObjList.Count.Equals (0)){
			MakeAddObj ();
		} 

		GameObject obj;
		int index = ObjList.Count - 1;
        ObjList[index].SetActive(true);
        ObjList[index].transform.rotation = Quaternion.identity;
        obj = ObjList [index];
		ObjList.RemoveAt (index);
		return obj;
	}

    public void AddObj(GameObject obj){
		// The Contains check skips duplicates, so returning the same object twice does not let two
		// callers receive it.
		if (!ObjList.Contains (obj)) {
            obj.SetActive (false);
			ObjList.Add (obj);
		}
	}
    /// <summary>
    /// Unlike AddObj, there is no duplicate check; the object is also reparented under the pool.
    /// </summary>
    public void AddObjTf(GameObject obj)
    {
        obj.SetActive(false);

        ObjList.Add(obj);
        obj.transform.SetParent(Tf);
    }
}
