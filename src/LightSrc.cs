/*
 * Component whose Start and Update methods are empty, so it does nothing.
 */
using UnityEngine;


public class LightSrc : MonoBehaviour
{
	void Start () {
		
	}
	
	void Update () {
		
	}
}
