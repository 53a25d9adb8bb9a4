/*
 * A blocking error message whose OK button hides it and then runs the follow-up action chosen when
 * it was shown. Display stores the message and the action; Hide applies the action: Quit calls
 * Application.Quit, GotoMainMenu calls Logic.Get().Quit(), and Nothing only hides.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ObdeVo
{
    //--------------------------------------------------------------------------

    public class FatalErrorPopup : TPBehavior
    {
        [SerializeField]
        protected UILabel _label;
        [SerializeField]
        protected UIButton _okButton;

        public enum E_ActionOnHide
        {
            Nothing,
            GotoMainMenu,
            Quit
        }
        /// <summary>
        /// This defaults to Nothing, the first enum member, so a Hide before any Display only
        /// hides.
        /// </summary>
        E_ActionOnHide _actionOnHide;

        //--------------------------------------------------------------------------

        protected override void Awake()
        {
            base.Awake();

            if (_okButton != null)
            { _okButton.onClick.Add(new EventDelegate(OnOKButtonClicked)); }

            transform.GetChild(0).gameObject.SetActive(false);
        }

        //--------------------------------------------------------------------------

        public void Display(string message, E_ActionOnHide actionOnHide)
        {
            transform.GetChild(0).gameObject.SetActive(true);
            _label.text = message;
            // A second Display replaces both the message and the pending action; only the last one
            // is run.
            _actionOnHide = actionOnHide;
        }

        public void Hide()
        {
            transform.GetChild(0).gameObject.SetActive(false);
            // Hide runs the action whether it is reached from the button or called directly.
            switch (_actionOnHide)
            {
                case E_ActionOnHide.Quit:
                    Application.Quit();
                    break;
                case E_ActionOnHide.GotoMainMenu:
                    Logic.Get().Quit();
                    break;
                default:
                    break;
            }
        }

        //--------------------------------------------------------------------------

        protected void OnOKButtonClicked()
        {
            Hide();
        }


        //--------------------------------------------------------------------------
    }
}
