// Stand-in for the System.Speech assembly, which Mono does not have; the speech engine and audio
// device it drives are not here either. It holds only the members TORRELIO.Common.Speaker calls:
// the synthesizer writes the text it is asked to speak to standard output.
using System;
using System.Globalization;
using System.Text;

namespace System.Speech.AudioFormat
{
    // Speaker imports this namespace; nothing in it is called.
    internal static class NamespaceMarker
    {
    }
}

namespace System.Speech.Synthesis
{
    public class PromptBuilder
    {
        private readonly StringBuilder text = new StringBuilder();

        /// <summary>The culture only picks a voice, and there is none here.</summary>
        public PromptBuilder(CultureInfo culture)
        {
        }

        public void AppendText(string textToSpeak)
        {
            this.text.Append(textToSpeak);
        }

        internal string Text
        {
            get { return this.text.ToString(); }
        }
    }

    public class Prompt
    {
        internal Prompt()
        {
        }
    }

    public class SpeakCompletedEventArgs : EventArgs
    {
        internal SpeakCompletedEventArgs()
        {
        }
    }

    public sealed class SpeechSynthesizer : IDisposable
    {
        public event EventHandler<SpeakCompletedEventArgs> SpeakCompleted;

        public void Speak(PromptBuilder promptBuilder)
        {
            Console.Out.WriteLine(promptBuilder.Text);
        }

        /// <summary>
        /// Speaks the prompt as Speak does, then raises SpeakCompleted; both happen before it returns.
        /// </summary>
        public Prompt SpeakAsync(PromptBuilder promptBuilder)
        {
            this.Speak(promptBuilder);
            this.SpeakCompleted?.Invoke(this, new SpeakCompletedEventArgs());
            return new Prompt();
        }

        public void Dispose()
        {
        }
    }
}
