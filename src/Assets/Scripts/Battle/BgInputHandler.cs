/*
 * Forwards pointer clicks on this object to the battle manager and passes along only whether the
 * left button was used.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ObdeVo.Battle
{
	public class BgInputHandler : TPBehavior , IPointerClickHandler
	{
		//--------------------
		// Data
		//--------------------
		[System.Serializable] public class BgInputHandlerDebug
		{}
		
		//--------------------
		// Debug
		//--------------------
		#region Debug
		[Space(10)] public	BgInputHandlerDebug	DbgDataBgInputHandler;
		#endregion // Debug
		
		public void OnPointerClick(PointerEventData eventData)
		{
			// Right and middle clicks both arrive as false.
			TPSingleton<BattleManager>.Get().OnBgClicked(eventData.button == PointerEventData.InputButton.Left);
		}
		
		// Debug
		protected override void DebugInputs()
		{
			base.DebugInputs();
		}
	}
}
