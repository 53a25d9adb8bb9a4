// Stand-in for the PixelCrushers Dialogue System: the dialogue UI contract and the line/response data sent to it.
using System;

namespace PixelCrushers.DialogueSystem
{
    public class FormattedText
    {
        public string text;

        public FormattedText(string text) { this.text = text ?? string.Empty; }
    }

    public class CharacterInfo
    {
        public int id;
        public string nameInDatabase;
    }

    public class Subtitle
    {
        public CharacterInfo speakerInfo;
        public CharacterInfo listenerInfo;
        public FormattedText formattedText;
        public DialogueEntry dialogueEntry;
    }

    public class Response
    {
        public FormattedText formattedText;
        public DialogueEntry destinationEntry;

        public Response(FormattedText formattedText, DialogueEntry destinationEntry) { this.formattedText = formattedText; this.destinationEntry = destinationEntry; }
    }

    public class SelectedResponseEventArgs : EventArgs
    {
        public Response response;

        public SelectedResponseEventArgs(Response response) { this.response = response; }
    }

    public interface IDialogueUI
    {
        event EventHandler<SelectedResponseEventArgs> SelectedResponseHandler;
        void Open();
        void Close();
        void ShowSubtitle(Subtitle subtitle);
        void HideSubtitle(Subtitle subtitle);
        void ShowResponses(Subtitle subtitle, Response[] responses, float timeout);
        void HideResponses();
        void ShowQTEIndicator(int index);
        void HideQTEIndicator(int index);
        void ShowAlert(string message, float duration);
        void HideAlert();
    }
}
