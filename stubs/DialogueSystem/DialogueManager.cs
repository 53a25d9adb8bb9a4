// Stand-in for the PixelCrushers Dialogue System: the Dialogue Manager, which runs a conversation from its START entry through the dialogue UI and participants.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PixelCrushers.DialogueSystem
{
    public static class DialogueManager
    {
        static DialogueSystemController _instance;
        static DialogueDatabase _masterDatabase;

        public static DialogueSystemController Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = (DialogueSystemController)Object.FindObjectOfType(typeof(DialogueSystemController));
                    if (_instance == null)
                    {
                        GameObject go = new GameObject("Dialogue Manager");
                        Object.DontDestroyOnLoad(go);
                        _instance = go.AddComponent<DialogueSystemController>();
                    }
                }
                return _instance;
            }
        }

        public static DialogueDatabase MasterDatabase
        {
            get { return _masterDatabase ?? (_masterDatabase = DialogueDatabase.LoadFromResources("DialogueDatabase")); }
        }

        public static void StartConversation(string title, Transform actor = null, Transform conversant = null)
        {
            Instance.StartConversation(title, actor, conversant);
        }

        public static void ShowAlert(string message)
        {
            IDialogueUI ui = Instance.FindDialogueUI();
            if (ui != null) ui.ShowAlert(message, Mathf.Max(2f, message.Length / 30f));
        }
    }

    public class DialogueSystemController : MonoBehaviour
    {
        static readonly Dictionary<string, Type> _commandTypes = new Dictionary<string, Type>();

        internal readonly Dictionary<string, object> Variables = new Dictionary<string, object>();
        readonly List<SequencerCommand> _commands = new List<SequencerCommand>();
        IDialogueUI _ui;
        Transform _actor;
        Transform _conversant;
        Coroutine _running;
        int _generation;
        bool _continued;
        Response _selected;

        public bool IsConversationActive { get; private set; }

        public void StartConversation(string title, Transform actor = null, Transform conversant = null)
        {
            Conversation conversation = DialogueManager.MasterDatabase.GetConversation(title);
            if (conversation == null)
            {
                Debug.LogWarning("Dialogue System: no conversation titled '" + title + "'");
                return;
            }
            StopConversation();
            _ui = FindDialogueUI();
            if (_ui != null) _ui.SelectedResponseHandler += OnSelectedResponse;
            _actor = actor != null ? actor : transform;
            _conversant = conversant != null ? conversant : transform;
            IsConversationActive = true;
            int generation = ++_generation;
            Coroutine running = StartCoroutine(Run(conversation, generation));
            if (generation == _generation) _running = running;
        }

        public void StopConversation()
        {
            if (!IsConversationActive) return;
            if (_running != null) StopCoroutine(_running);
            EndConversation();
        }

        // Sent by the dialogue UI (SendMessage) when the current line has been read.
        public void OnConversationContinue()
        {
            _continued = true;
        }

        void OnSelectedResponse(object sender, SelectedResponseEventArgs e)
        {
            _selected = e.response;
        }

        internal IDialogueUI FindDialogueUI()
        {
            Component current = _ui as Component;
            if (current != null) return _ui;
            foreach (Object o in FindObjectsOfType(typeof(MonoBehaviour)))
            {
                if (o is IDialogueUI) return (IDialogueUI)o;
            }
            return null;
        }

        IEnumerator Run(Conversation conversation, int generation)
        {
            DialogueDatabase db = DialogueManager.MasterDatabase;
            Send("OnConversationStart", _actor);
            if (_ui != null) _ui.Open();
            DialogueEntry entry = conversation.GetFirstDialogueEntry();
            while (entry != null && generation == _generation)
            {
                Subtitle subtitle = new Subtitle
                {
                    speakerInfo = Info(db, entry.ActorID), listenerInfo = Info(db, entry.ConversantID),
                    formattedText = new FormattedText(entry.DialogueText), dialogueEntry = entry,
                };
                _continued = false;
                if (_ui != null) _ui.ShowSubtitle(subtitle);
                Send("OnConversationLine", subtitle);
                if (generation != _generation) yield break;
                // Here every line after START then waits for OnConversationContinue even after its
                // sequence has ended; the Dialogue System's continue-button setting can instead
                // advance a line when its sequence finishes.
                yield return PlaySequence(entry.Sequence);
                // The START entry (id 0) goes on by itself; every other line waits for OnConversationContinue.
                while (entry.id != 0 && !_continued && generation == _generation) yield return null;
                if (generation != _generation) yield break;
                if (_ui != null) _ui.HideSubtitle(subtitle);

                List<DialogueEntry> next = new List<DialogueEntry>();
                foreach (Link link in entry.outgoingLinks)
                {
                    DialogueEntry destination = db.GetDialogueEntry(link);
                    if (destination != null && DialogueLua.IsTrue(destination.conditionsString)) next.Add(destination);
                }
                DialogueEntry npcLine = next.Find(e => !IsPlayer(db, e));
                if (npcLine != null || next.Count == 0)
                {
                    entry = npcLine;
                    continue;
                }
                Response[] responses = next.ConvertAll(e => new Response(new FormattedText(e.DialogueText), e)).ToArray();
                _selected = null;
                if (_ui != null) _ui.ShowResponses(subtitle, responses, 0f);
                Send("OnConversationResponseMenu", responses);
                while (_selected == null && generation == _generation) yield return null;
                if (generation != _generation) yield break;
                if (_ui != null) _ui.HideResponses();
                entry = _selected.destinationEntry;
            }
            if (generation == _generation) EndConversation();
        }

        void EndConversation()
        {
            IsConversationActive = false;
            _generation++;
            _running = null;
            foreach (SequencerCommand command in _commands)
            {
                if (command != null) Destroy(command);
            }
            _commands.Clear();
            Send("OnConversationEnd", _actor);
            if (_ui != null)
            {
                _ui.Close();
                _ui.SelectedResponseHandler -= OnSelectedResponse;
                _ui = null;
            }
        }

        // Each `Name(param, …)` of the sequence (separated by `;`) adds a SequencerCommandName component; the sequence ends when all have stopped.
        IEnumerator PlaySequence(string sequence)
        {
            // An empty sequence plays nothing here, whereas the Dialogue System plays its default
            // sequence for an entry with a blank Sequence.
            foreach (string part in (sequence ?? string.Empty).Split(';'))
            {
                // Only a leading Name(args) is read from each part; anything after the closing
                // parenthesis, such as the Dialogue System's @time or ->Message suffixes, is
                // ignored, so every command starts at once.
                Match m = Regex.Match(part, "^\\s*(\\w+)\\s*\\((.*)\\)");
                if (!m.Success) continue;
                Type type = FindCommandType(m.Groups[1].Value);
                if (type == null)
                {
                    if (m.Groups[1].Value != "None") Debug.LogWarning("Dialogue System: no sequencer command " + m.Groups[1].Value);
                    continue;
                }
                string args = m.Groups[2].Value.Trim();
                SequencerCommand command = (SequencerCommand)gameObject.AddComponent(type);
                command.Initialize(args.Length == 0 ? new string[0] : Array.ConvertAll(args.Split(','), s => s.Trim()));
                _commands.Add(command);
            }
            while (_commands.Exists(c => c != null && c.IsPlaying)) yield return null;
            _commands.Clear();
        }

        static Type FindCommandType(string name)
        {
            Type type;
            if (_commandTypes.TryGetValue(name, out type)) return type;
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                {
                    if (t != null && t.Name == "SequencerCommand" + name && typeof(SequencerCommand).IsAssignableFrom(t) && !t.IsAbstract) type = t;
                }
            }
            if (type != null) _commandTypes[name] = type;
            return type;
        }

        static CharacterInfo Info(DialogueDatabase db, int actorId)
        {
            Actor actor = db.GetActor(actorId);
            return new CharacterInfo { id = actorId, nameInDatabase = actor != null ? actor.Name : string.Empty };
        }

        static bool IsPlayer(DialogueDatabase db, DialogueEntry entry)
        {
            Actor actor = db.GetActor(entry.ActorID);
            return actor != null && actor.IsPlayer;
        }

        // Messages go to the dialogue UI, the actor, the conversant and the Dialogue Manager, once per GameObject.
        void Send(string message, object arg)
        {
            List<GameObject> targets = new List<GameObject>();
            Component ui = _ui as Component;
            if (ui != null) targets.Add(ui.gameObject);
            foreach (Transform t in new[] { _actor, _conversant, transform })
            {
                if (t != null && !targets.Contains(t.gameObject)) targets.Add(t.gameObject);
            }
            foreach (GameObject go in targets) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
