using UnityEngine;
using PixelCrushers.DialogueSystem;
using System.Collections.Generic;
using System.Xml.Xsl;

/// <summary>Input actor infos from DialogueData</summary>
[System.Serializable]
public class DataDialogueActorInfo
{
    /// <summary>Hard coded value for default expression</summary>
    public const string __EXPRESSION_DEFAULT = "Neutral";

    /// <summary>Actor ID</summary>
    public string ActorId;

    /// <summary>Actor sprite if need be</summary>
    public Sprite Sprite;

    /// <summary>Is actor image a foreground?</summary>
    public bool IsFg;

    /// <summary>Expression ID</summary>
    public string ExpressionId;

    /// <summary>Do speakers animate?</summary>
    public bool SpeakerAnim = true;

    /// <summary>
    /// SpeakerAnim keeps its default of true; the other fields are filled by the callers.
    /// </summary>
    public DataDialogueActorInfo(string actorId)
    {
        this.ActorId = actorId;
    }
}

/// <summary>Input data for choice conditions from DialogueData and the like</summary>
[System.Serializable]
public class DataDialogueChoiceConditionInfo
{
    /// <summary>Condition list that need to be set for a specific DialogueChoice</summary>
    public DataConditionList conditionList;

    /// <summary>Used to hide choice if conditions aren't met</summary>
    public bool hideIfUnavailable;
}

/// <summary>Methods to handle certain things on the Dialogue entities based on their "fields" info</summary>
public static class DialogueHelpers
{
    /// <summary>Hard coded value for "SkillCheck" field name</summary>
    public const string __DIALOGUESYSTEM_FIELD_NAME_SKILLCHECK = "SkillCheck";

    /// <summary>Hard coded value for "Left Actor Info" field name</summary>
    public const string __DIALOGUESYSTEM_FIELD_NAME_LEFT_ACTOR_INFO = "Left Actor Info";

    /// <summary>Hard coded value for "Right Actor Info" field name</summary>
    public const string __DIALOGUESYSTEM_FIELD_NAME_RIGHT_ACTOR_INFO = "Right Actor Info";

    /// <summary>Hard coded value for "Override Name" field name</summary>
    public const string __DIALOGUESYSTEM_FIELD_NAME_OVERRIDE_SPEAKER_NAME = "Override Name";

    /// <summary>Hard coded value for "Override Effects List" field name</summary>
    public const string __DIALOGUESYSTEM_FIELD_NAME_OVERRIDE_EFFECTS = "Override Effects List";

    /// <summary>Hard coded value for "Speaker Anim" field name</summary>
    public const string __DIALOGUESYSTEM_FIELD_NAME_SPEAKER_ANIM = "Speaker Anim";

    /// <summary>Hard coded value for "Conditions (Choice only)" field name</summary>
    public const string __DIALOGUESYSTEM_FIELD_NAME_CHOICE_CONDITION_ID = "Conditions (Choice only)";

    /// <summary>Hard coded value for default texture actor ID</summary>
    public const string __DIALOGUESYSTEM_ACTOR_ID_TEXTURE = "_Image";
    /// <summary>Hard coded value for default empty actor ID</summary>
    public const string __DIALOGUESYSTEM_ACTOR_ID_EMPTY = "_Empty";
    /// <summary>Hard coded value for default current actor ID</summary>
    public const string __DIALOGUESYSTEM_ACTOR_ID_CURRENT_ACTOR = "_CurrentActor";

    /// <summary>Hard coded value for background dialogue "fields" name property</summary>
    public const string __DIALOGUESYSTEM_FIELD_NAME_BACKGROUND = "Background Image";
    /// <summary>Hard coded value for is background image is displayed before or during dialogue</summary>
    public const string __DIALOGUESYSTEM_FIELD_NAME_BACKGROUND_DELAYED_DISPLAY = "Delay Bg Display";
    /// <summary>Hard coded value for music dialogue "fields" name property</summary>
    public const string __DIALOGUESYSTEM_FIELD_NAME_MUSIC = "Music";


    /// <summary>Extract file path from Resources folder</summary>
    /// <param name="file">File including "Resources" folder in its path</param>
    /// <returns>Path starting from content after "Resources" folder</returns>
    static string ParseFileFromResources(string file)
    {
        // Example: "Assets/Resources/Bg/forest.png" gives "Bg/forest", the form Resources.Load
        // expects.
        int idx = file.IndexOf("Resources/");
        if(idx != -1)
        {
            idx += "Resources/".Length;
            int idxExtension = file.LastIndexOf('.');
            // A dot before "Resources/" is not an extension, so then the whole remainder is kept.
            if(idxExtension < idx) idxExtension = file.Length;
            return file.Substring(idx, idxExtension - idx);
        }
        else
        {
            TPDebug.LogError("DialogueHelpers ParseFileFromResource=> Provided sprite is not in Resources folder; it can't work that way. Aborting...");
        }

        return null;
    }

    /// <summary>Returns the skill check if set</summary>
    /// <param name="dialogueEntry">Diag data with skill check</param>
    /// <returns>Skill check to attempt, null if unavailable</returns>
    public static DataSkillCheck GetSkillCheck(this DialogueEntry dialogueEntry)
    {
        // Expected format "id/percent", e.g. "persuasion/50". Segments after the second are
        // ignored.
        string skillCheckData = Field.LookupValue(dialogueEntry.fields, __DIALOGUESYSTEM_FIELD_NAME_SKILLCHECK);
        if(string.IsNullOrEmpty(skillCheckData))
        {
            return null;
        }

        //New split only if separators exist
        string[] skillCheckInfo = skillCheckData.Split(new char[] { '/' });
        if(skillCheckInfo != null && skillCheckInfo.Length >= 2 && !string.IsNullOrEmpty(skillCheckInfo[0]) && !string.IsNullOrEmpty(skillCheckInfo[1]))
        {
            try
            {
                //Parse data
                string id = skillCheckInfo[0];
                int checkPercent = -1;
                // On a non-numeric percent TryParse sets 0, so -1 never reaches DataSkillCheck.
                int.TryParse(skillCheckInfo[1], out checkPercent);

                return new DataSkillCheck(id, checkPercent);
            }
            catch(System.Exception e)
            {
                TPDebug.LogError("DialogueHelpers.GetSkillCheck() => Failed to parse input data. Returning null...");
            }
        }

        return null;
    }

    /// <summary>Retrieve background image file relative path from Resource folder</summary>
    public static string GetBackground(this Subtitle subtitle)
    {
        string file = Field.LookupValue(subtitle.dialogueEntry.fields, __DIALOGUESYSTEM_FIELD_NAME_BACKGROUND);
        if(string.IsNullOrEmpty(file))
        {
            return null;
        }

        return ParseFileFromResources(file);
    }

    /// <summary>Retrieve background image file relative path from Resource folder</summary>
    public static string GetBackground(this Conversation conv)
    {
        string file = conv.LookupValue(__DIALOGUESYSTEM_FIELD_NAME_BACKGROUND);
        if(string.IsNullOrEmpty(file))
        {
            return null;
        }

        return ParseFileFromResources(file);
    }

    /// <summary>Is background image displayed while dialogue is displayed?</summary>
    public static bool GetBackgroundIsDelayed(this Conversation conv)
    {
        return conv.LookupBool(__DIALOGUESYSTEM_FIELD_NAME_BACKGROUND_DELAYED_DISPLAY);
    }

    /// <summary>Retrieve music file relative path from Resource folder</summary>
    public static string GetMusic(this Conversation conv)
    {
        string file = conv.LookupValue(__DIALOGUESYSTEM_FIELD_NAME_MUSIC);
        if(string.IsNullOrEmpty(file))
        {
            return null;
        }

        return ParseFileFromResources(file);
    }

    /// <summary>Returns the actor information of a subtitle</summary>
    /// <param name="subtitle">Subtitle containing actor informations</param>
    /// <param name="left">Left or right actor?</param>
    /// <returns>Actor info</returns>
    public static DataDialogueActorInfo GetActorInfo(this Subtitle subtitle, bool left)                                                    
    {
        // Left reads the speaker, right the listener.
        string actorIdSearched = (left) ? subtitle.speakerInfo.nameInDatabase : subtitle.listenerInfo.nameInDatabase;
        if(string.IsNullOrEmpty(actorIdSearched) || actorIdSearched == __DIALOGUESYSTEM_ACTOR_ID_EMPTY)
        {
            return null;
        }
        // Built before the field lookup and dropped if the field is empty.
        DataDialogueActorInfo actorInfo = new DataDialogueActorInfo(actorIdSearched);

        string actorData = Field.LookupValue(subtitle.dialogueEntry.fields, (left)?__DIALOGUESYSTEM_FIELD_NAME_LEFT_ACTOR_INFO:__DIALOGUESYSTEM_FIELD_NAME_RIGHT_ACTOR_INFO);
        if(string.IsNullOrEmpty(actorData))
        {
            return null;
        }

        //New split only if separators exist
        string[] actorInfoSplit = actorData.Split(new char[] { '/' }, 3);
        if(actorInfoSplit != null && actorInfoSplit.Length >= 2 && !string.IsNullOrEmpty(actorInfoSplit[0]) && !string.IsNullOrEmpty(actorInfoSplit[1]))
        {
            try
            {
                actorInfo.ExpressionId = actorInfoSplit[1];
                // Accepts "true" or "false" in any case; anything else leaves IsFg false.
                bool.TryParse(actorInfoSplit[0], out actorInfo.IsFg);

                // Only the "_Image" actor loads a sprite from the third part; other actors ignore
                // it.
                if(actorIdSearched == __DIALOGUESYSTEM_ACTOR_ID_TEXTURE && actorInfoSplit.Length >= 3 && !string.IsNullOrEmpty(actorInfoSplit[2]))
                {
                    //Actor uses texture as image. Convert string to texture
                    actorInfo.Sprite = Resources.Load<Sprite>(ParseFileFromResources(actorInfoSplit[2]));
                }

                return actorInfo;
            }
            catch(System.Exception e)
            {
                TPDebug.LogError("DialogueHelpers.GetActorInfo() => Failed to parse input data. Returning null...");
            }
        }

        return null;
    }

    /// <summary>Get the choice condition infos from the dde</summary>
    public static DataDialogueChoiceConditionInfo GetChoiceConditionInfo(this DialogueEntry dialogueEntry)
    {
        string conditionRawData = Field.LookupValue(dialogueEntry.fields, __DIALOGUESYSTEM_FIELD_NAME_CHOICE_CONDITION_ID);
        if (string.IsNullOrEmpty(conditionRawData))
        {
            return null;
        }

        //New split only if separators exist
        string[] conditionInfo = conditionRawData.Split(new char[] { '/' }, 2);
        if (conditionInfo != null && conditionInfo.Length >=2 && !string.IsNullOrEmpty(conditionInfo[0]) && !string.IsNullOrEmpty(conditionInfo[1]))
        {
            try
            {
                //Get condition list and bool
                DataDialogueChoiceConditionInfo retValue = new DataDialogueChoiceConditionInfo();
                retValue.conditionList = DataLookup.GetConditionList(conditionInfo[0]);
                bool.TryParse(conditionInfo[1], out retValue.hideIfUnavailable);
                return retValue;
            }
            catch (System.Exception e)
            {
                TPDebug.LogError("DialogueHelpers.GetChoiceConditionInfo() => Failed to parse input data. Returning null...");
            }
        }

        return null;
    }

    /// <summary>Get a serializable complete ID based on the dde and dcv</summary>
    public static string GetCompleteId(this Subtitle subtitle)
    {
        // Zero-padded: conversation 12, entry 5 gives "D0012_005". Wider values are not cut: entry
        // 1234 gives "D0012_1234".
        return string.Format("D{0:D4}_{1:D3}", subtitle.dialogueEntry.conversationID, subtitle.dialogueEntry.id);
    }

    /// <summary>Get a serializable complete Id based on dde and source</summary>
    public static string GetCompleteId(this Response response, Subtitle sourceSubtitle)
    {
        // Example: "D0012_005_To_007" for destination entry 7.
        return string.Format("{0}_To_{1:D3}", sourceSubtitle.GetCompleteId(), response.destinationEntry.id);
    }

    /// <summary>Retrieves conversation title based on provided ID</summary>
    public static string GetConversationTitleFromId(int id)
    {
        // Returns null when no conversation has this id.
        Conversation retConversation = DialogueManager.MasterDatabase.GetConversation(id);
        if(retConversation != null)
        {
            return retConversation.Title;
        }
        else
        {
            return null;
        }
    }
}
