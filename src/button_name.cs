using System;
using UnityEngine;

	/// <summary>
	/// Tells gamefield.InputControl what a clicked button does.
	/// </summary>
	[Serializable]
	public class button_name : MonoBehaviour
	{
		public string type;

		public int number;
	}
