/*
 * Keeps named string parameters on a game object; setting one updates the first match or adds a
 * new entry, then by default makes the Localize component on the same object localize again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace I2.Loc
{
	public class TermsPopup : UnityEngine.PropertyAttribute
	{
		public TermsPopup(string filter = "")  { Filter = filter; }
		public string Filter { get; private set;}
	}
	
	public class LocalizationParamsManager : MonoBehaviour, ILocalizationParamsManager
	{
		[SerializeField]
		public List<ParamValue> _Params=new List<ParamValue>();

		[Serializable]
		public struct ParamValue
		{
			public string Name;
			public string Value;
		}
		
		public string GetParameterValue(string ParamName)
		{
			if (_Params!=null)
				for (int i=0, imax=_Params.Count; i<imax; ++i)
					if (_Params[i].Name==ParamName)
						return _Params[i].Value;
			// Returns null when the list is null or no name matches.
			return null;
		}
		
		public void SetParameterValue( string ParamName, string ParamValue, bool localize=true)
		{
			bool found = false;
			for (int i=0, imax=_Params.Count; i<imax; ++i)
			{
				if (_Params[i].Name==ParamName)
				{
					// The struct element is copied, changed and written back, since the list
					// indexer returns a copy.
					LocalizationParamsManager.ParamValue p = _Params[i];
					p.Value = ParamValue;
					_Params[i] = p;
					found = true;
					break;
				}
			}
			
			if (!found)
				_Params.Add( new LocalizationParamsManager.ParamValue(){Name = ParamName, Value=ParamValue});

			if (localize)
				OnLocalize ();
		}

		public void OnLocalize ()
		{
			// Does nothing when the object has no Localize component.
			Localize l = GetComponent<Localize>();
			if (l!=null)
				l.OnLocalize (true);
		}
	}
}
