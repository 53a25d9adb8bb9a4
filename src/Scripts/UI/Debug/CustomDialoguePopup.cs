/*
 * A debug popup for starting any conversation from the dialogue database. At Start, the
 * conversation titles are split on '/' into a PathNode tree. _parents is the stack of nodes from
 * _root to the current level, so the user drills down one segment at a time with the dropdown,
 * goes back, or clears. Refresh redraws everything from _parents: the path label, the child list,
 * and whether the joined path names an existing conversation, which enables OK. OK starts that
 * conversation with the selected actor through the game's dialogue popup.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

using PixelCrushers.DialogueSystem;

namespace ObdeVo
{
    //--------------------------------------------------------------------------

    public class CustomDialoguePopup : TPBehavior
    {
        [Serializable]
        public class CustomBattlePopupDebug
        { }

        /// <summary>
        /// One path segment. children stays null until a first child is added, so a leaf has null
        /// rather than an empty list.
        /// </summary>
        protected class PathNode
        {
            public string name;
            public List<PathNode> children;

            public PathNode(string name)
            {
                this.name = name;
                this.children = null;
            }
        }
        /// <summary>
        /// The nameless root is always _parents[0] and is left out of the displayed path.
        /// </summary>
        protected PathNode _root = new PathNode(String.Empty);
        /// <summary>
        /// Every method that reads _parents[Count - 1] relies on this stack keeping at least the
        /// root, which Start and Display guarantee before calling Refresh.
        /// </summary>
        protected List<PathNode> _parents = new List<PathNode>();

        [SerializeField]
        protected UILabel _currentPathDisplay;
        [SerializeField]
        protected UIScrollablePopupList _dialogueIDList;
        [SerializeField]
        protected UIButton _uiPopupListButton;
        [SerializeField]
        protected UIButton _goBackButton;
        [SerializeField]
        protected UIButton _clearButton;
        [SerializeField]
        protected UIButton _okButton;
        [SerializeField]
        protected UIButton _cancelButton;
        [SerializeField]
        protected UILabel _currentActorDisplay;
        [SerializeField]
        protected UIPopupList _currentActorUiPopupList;

        protected string _dialogueTitle;
        protected Conversation _selectedConversation;
        protected CharacterEntity _currentActorSelected;

        [Space(10)]
        public CustomBattlePopupDebug DbgDataCustomBattlePopup;

        //--------------------------------------------------------------------------

        protected void Start ()
        {
            // Populate PathNode tree with all conversations
            List<Conversation> conversations = DialogueManager.MasterDatabase.conversations;
            for (int i = 0; i < conversations.Count; i++)
            {
                // Untitled conversations cannot be addressed by path and are skipped.
                if (string.IsNullOrEmpty(conversations[i].Title)) { continue; }

                string[] nodeNames = conversations[i].Title.Split('/');
                PathNode walkPathNode = _root;
                for (int j = 0; j < nodeNames.Length; j++)
                {
                    if (walkPathNode.children == null)
                    { walkPathNode.children = new List<PathNode>(); }

                    // Existing segments are reused, so "Intro/Village/Elder" and
                    // "Intro/Village/Guard" share the Intro and Village nodes and differ only in
                    // their leaves.
                    int index = walkPathNode.children.FindIndex((PathNode child) => { return child.name == nodeNames[j]; });
                    if (index == -1)
                    { walkPathNode.children.Add(new PathNode(nodeNames[j])); }

                    // When no match was found, the node just added is the last child, so the walk
                    // continues into it.
                    walkPathNode = walkPathNode.children[index > -1 ? index : walkPathNode.children.Count - 1];
                }
            }

            // Register popup buttons event
            _dialogueIDList.onChange.Add(new EventDelegate(OnDialoguePathSelected));
            _goBackButton.onClick.Add(new EventDelegate(OnGoBackButtonClicked));
            _clearButton.onClick.Add(new EventDelegate(OnClearButtonClicked));
            _okButton.onClick.Add(new EventDelegate(OnOKButtonClicked));
            _cancelButton.onClick.Add(new EventDelegate(OnCancelButtonClicked));
            _currentActorUiPopupList.onChange.Add(new EventDelegate(OnCurrentActorSelected));

            // Hide popup
            transform.GetChild(0).gameObject.SetActive(false);

            // Refresh data
            if (_parents.Count == 0)
            { ClearPathNodeSelection(); }
            // Refresh runs at Start so the controls are consistent before the first Display.
            Refresh();
        }

        //--------------------------------------------------------------------------

        public void Display()
        {
            if (_parents.Count == 0)
            { ClearPathNodeSelection(); }
            Refresh();

            transform.GetChild(0).gameObject.SetActive(true);
        }

        public void Hide()
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }

        public void Toggle()
        {
            if (transform.GetChild(0).gameObject.activeSelf)
            { Hide(); }
            else
            { Display(); }
        }

        protected void Refresh()
        {
            // Update path name
            StringBuilder path = new StringBuilder(_parents.Count > 1 ? _parents[1].name : string.Empty);
            // Joining starts at index 1, skipping the root; [root, Intro, Village] gives
            // "Intro/Village".
            for (int i = 2; i < _parents.Count; i++)
            {
                path.Append("/" + _parents[i].name);
            }
            _currentPathDisplay.text = path.ToString();

            // Update dialogue selection
            List<string> childrenNames = GetCurrentPathNodeChildrenNames();
            _dialogueIDList.items = childrenNames;
            _uiPopupListButton.isEnabled = _dialogueIDList.items.Count > 0;

            // Update label color (show that current path is valid or not)
            if (!String.IsNullOrEmpty(_currentPathDisplay.text))
            { _selectedConversation = DialogueManager.MasterDatabase.GetConversation(_currentPathDisplay.text); }
            else
            { _selectedConversation = null; }
            // A path counts as valid only when it matches a conversation title exactly, so an
            // intermediate folder such as "Intro" stays red unless a conversation has that title.
            _okButton.isEnabled = _selectedConversation != null;
            _currentPathDisplay.color = _selectedConversation != null ? Color.green : Color.red;

            // Update go back button
            _goBackButton.isEnabled = _parents.Count > 1;
            // Neither button can pop or reset the root.
            _clearButton.isEnabled = _parents.Count > 1;

            // Update actor selections
            SelectCurrentActor(_currentActorSelected != null ? _currentActorSelected._Name : null);
            // The actor is re-resolved by name before the name list is rebuilt, so a selection
            // survives a Refresh as long as a character with that name still exists.
            _currentActorUiPopupList.items = GetCurrentActors();
        }

        protected void OnDialoguePathSelected()
        {
            SelectNextPathNode(_dialogueIDList.value);
            Refresh();
        }

        protected void OnGoBackButtonClicked()
        {
            GoBack();
            Refresh();
        }

        protected void OnClearButtonClicked()
        {
            ClearPathNodeSelection();
            Refresh();
        }


        protected void OnCurrentActorSelected()
        {
            SelectCurrentActor(_currentActorUiPopupList.value);
        }

        protected void OnOKButtonClicked()
        {
            Hide();
            if (_selectedConversation != null)
            {
                // The conversation is started by its Title with the chosen actor, which can be
                // null when no characters exist.
                Logic.Get().PopupsRef.DialoguePopup.StartDialogue(_selectedConversation.Title, _currentActorSelected);
            }
        }

        protected void OnCancelButtonClicked()
        {
            Hide();
        }

        //--------------------------------------------------------------------------

        protected List<string> GetCurrentPathNodeChildrenNames()
        {
            List<string> childrenNames = new List<string>();
            // At a leaf the list is empty, and Refresh then disables the dropdown button.
            if (_parents[_parents.Count - 1].children != null)
            {
                for (int i = 0; i < _parents[_parents.Count - 1].children.Count; i++)
                {
                    childrenNames.Add(_parents[_parents.Count - 1].children[i].name);
                }
            }
            return childrenNames;
        }

        protected void SelectNextPathNode(string name)
        {
            // Assumes the top node has children, which holds when the name comes from the dropdown
            // built from them; an unknown name leaves the stack unchanged.
            int index = _parents[_parents.Count - 1].children.FindIndex((PathNode child) => { return child.name == name; });
            if (index > -1)
            {
                _parents.Add(_parents[_parents.Count - 1].children[index]);
            }
        }

        protected void GoBack()
        {
            // Going back stops at the root.
            if (_parents.Count > 1)
            {
                _parents.RemoveAt(_parents.Count - 1);
            }
        }

        protected void ClearPathNodeSelection()
        {
            _parents.Clear();
            // This resets the stack to the root alone, the state every other method expects.
            _parents.Add(_root);
        }

        protected List<string> GetCurrentActors()
        {
            List<string> names = new List<string>();

            for (int i = 0; i < CharactersManager.Get()._Characters.Count; i++)
            {
                names.Add(CharactersManager.Get()._Characters[i]._Name);
            }

            return names;
        }

        protected void SelectCurrentActor(string name)
        {
            // The loop does not break, so with duplicate names the last match wins. With no match
            // the previous selection is kept, not cleared.
            foreach (CharacterEntity character in CharactersManager.Get()._Characters)
            {
                if (character._Name == name)
                {
                    _currentActorSelected = character;
                }
            }
            // The first character is a fallback only when nothing has been selected yet.
            if (_currentActorSelected == null && CharactersManager.Get()._Characters != null && CharactersManager.Get()._Characters.Count > 0)
            { _currentActorSelected = CharactersManager.Get()._Characters[0]; }
            _currentActorDisplay.text = _currentActorSelected != null ? _currentActorSelected._Name : null;
        }

        //--------------------------------------------------------------------------

        protected override void DebugInputs()
        {
            base.DebugInputs();
		
		    if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.D))
		    { Toggle(); }
        }

        //--------------------------------------------------------------------------
    }
}
