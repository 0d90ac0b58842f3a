/*
 * Shows the time left until local midnight by putting the hours, minutes and seconds into the
 * format string read from the label at Initialise.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace VelnoLia.TunnelRush
{
	public class MainMenu : GUIScreen 
	{
		public Text regenerateTxt;

		private string regenFormat;

	    public override void Initialise()
	    {
	    	base.Initialise();
	    	regenFormat = regenerateTxt.text;
	    }

	    void Update()
	    {
	    	DateTime td = DateTime.Today.AddDays(1);
	    	TimeSpan r = td.Subtract(DateTime.Now);
			regenerateTxt.text = string.Format(regenFormat, r.Hours, r.Minutes, r.Seconds);
	    }
	}
}
