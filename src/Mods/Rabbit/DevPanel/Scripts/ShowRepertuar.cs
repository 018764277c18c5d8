/*
 * Injects the Gui and, after waiting until the end of the first frame, shows the RepertuarScreen
 * as a dialog.
 */
using System.Collections;
using System.Collections.Generic;
using PestelLib.UI;
using UnityDI;
using UnityEngine;

public class ShowRepertuar : MonoBehaviour
{
	// Use this for initialization
	IEnumerator Start () {
	    ContainerHolder.Container.BuildUp(this);
		yield return new WaitForEndOfFrame();
		_Gui.Show<Fencing.RepertuarScreen>(GuiScreenType.Dialog, false, true);
	}

    [Dependency] private Gui _Gui;
}
