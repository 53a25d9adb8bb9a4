// Stand-in for the PixelCrushers Dialogue System: the dialogue database (actors, conversations, entries, fields), loaded from Resources/DialogueDatabase.json.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class Field
    {
        public string title;
        public string value;

        /// <summary>
        /// A field here has only a title and a text value; the Dialogue System's Field also records
        /// a field type.
        /// </summary>
        public Field(string title, string value) { this.title = title; this.value = value; }

        public static string LookupValue(List<Field> fields, string title)
        {
            if (fields == null) return null;
            foreach (Field f in fields) if (f.title == title) return f.value;
            return null;
        }
    }

    public class Asset
    {
        public int id;
        public List<Field> fields = new List<Field>();

        public string LookupValue(string title) { return Field.LookupValue(fields, title); }

        public bool LookupBool(string title)
        {
            bool b;
            return bool.TryParse(LookupValue(title), out b) && b;
        }
    }

    public class Actor : Asset
    {
        public string Name;
        /// <summary>
        /// Here Name and IsPlayer are plain fields that FromJson fills, separate from the fields
        /// list; in the Dialogue System they are properties that read and write the actor's Name
        /// and IsPlayer fields.
        /// </summary>
        public bool IsPlayer;
    }

    public class Link
    {
        public int destinationConversationID;
        public int destinationDialogueID;
    }

    public class DialogueEntry
    {
        public int id;
        public int conversationID;
        public int ActorID;
        public int ConversantID;
        public string DialogueText = string.Empty;
        public string Sequence = string.Empty;
        public string conditionsString = string.Empty;
        public List<Field> fields = new List<Field>();
        public List<Link> outgoingLinks = new List<Link>();
    }

    public class Conversation : Asset
    {
        /// <summary>
        /// Title is likewise a plain field here, not tied to a Title entry in fields as the
        /// Dialogue System's conversation title is.
        /// </summary>
        public string Title;
        public int ActorID;
        public int ConversantID;
        public List<DialogueEntry> dialogueEntries = new List<DialogueEntry>();

        public DialogueEntry GetDialogueEntry(int entryId) { return dialogueEntries.Find(e => e.id == entryId); }

        public DialogueEntry GetFirstDialogueEntry()
        {
            return GetDialogueEntry(0) ?? (dialogueEntries.Count > 0 ? dialogueEntries[0] : null);
        }
    }

    public class DialogueDatabase
    {
        public List<Actor> actors = new List<Actor>();
        public List<Conversation> conversations = new List<Conversation>();

        public Conversation GetConversation(string title) { return conversations.Find(c => c.Title == title); }

        public Conversation GetConversation(int id) { return conversations.Find(c => c.id == id); }

        public Actor GetActor(int id) { return actors.Find(a => a.id == id); }

        public DialogueEntry GetDialogueEntry(Link link)
        {
            Conversation c = GetConversation(link.destinationConversationID);
            return c != null ? c.GetDialogueEntry(link.destinationDialogueID) : null;
        }

        // { "actors": [{ "id", "name", "isPlayer", "fields" }], "conversations": [{ "id", "title", "actor", "conversant", "fields",
        //   "entries": [{ "id", "actor", "conversant", "text", "sequence", "conditions", "fields", "links": [entry ids] }] }] }
        // fields are { "name": "value" }; an entry's actor/conversant default to the conversation's; entry 0 is START.
        public static DialogueDatabase FromJson(string json)
        {
            DialogueDatabase db = new DialogueDatabase();
            using JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            JsonElement root = doc.RootElement;
            foreach (JsonElement a in Array(root, "actors"))
            {
                Actor actor = new Actor { id = Int(a, "id", 0), Name = Str(a, "name"), IsPlayer = Bool(a, "isPlayer") };
                ReadFields(a, actor.fields);
                db.actors.Add(actor);
            }
            foreach (JsonElement c in Array(root, "conversations"))
            {
                Conversation conv = new Conversation { id = Int(c, "id", 0), Title = Str(c, "title"), ActorID = Int(c, "actor", 0), ConversantID = Int(c, "conversant", 0) };
                ReadFields(c, conv.fields);
                foreach (JsonElement e in Array(c, "entries"))
                {
                    DialogueEntry entry = new DialogueEntry
                    {
                        id = Int(e, "id", 0), conversationID = conv.id,
                        ActorID = Int(e, "actor", conv.ActorID), ConversantID = Int(e, "conversant", conv.ConversantID),
                        DialogueText = Str(e, "text"), Sequence = Str(e, "sequence"), conditionsString = Str(e, "conditions"),
                    };
                    ReadFields(e, entry.fields);
                    foreach (JsonElement l in Array(e, "links"))
                    {
                        entry.outgoingLinks.Add(new Link { destinationConversationID = conv.id, destinationDialogueID = l.GetInt32() });
                    }
                    conv.dialogueEntries.Add(entry);
                }
                db.conversations.Add(conv);
            }
            return db;
        }

        public static DialogueDatabase LoadFromResources(string path)
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            if (asset == null)
            {
                Debug.LogWarning("Dialogue System: no dialogue database at Resources/" + path);
                return new DialogueDatabase();
            }
            return FromJson(asset.text);
        }

        static IEnumerable<JsonElement> Array(JsonElement e, string name)
        {
            JsonElement a;
            return e.TryGetProperty(name, out a) && a.ValueKind == JsonValueKind.Array ? a.EnumerateArray() : System.Array.Empty<JsonElement>();
        }

        static string Str(JsonElement e, string name)
        {
            JsonElement v;
            return e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : string.Empty;
        }

        static int Int(JsonElement e, string name, int fallback)
        {
            JsonElement v;
            return e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : fallback;
        }

        static bool Bool(JsonElement e, string name)
        {
            JsonElement v;
            return e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.True;
        }

        static void ReadFields(JsonElement e, List<Field> fields)
        {
            JsonElement f;
            if (!e.TryGetProperty("fields", out f) || f.ValueKind != JsonValueKind.Object) return;
            foreach (JsonProperty p in f.EnumerateObject())
            {
                fields.Add(new Field(p.Name, p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText()));
            }
        }
    }
}
