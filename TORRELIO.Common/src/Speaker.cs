using System.Globalization;
using System.Speech.AudioFormat;
using System.Speech.Synthesis;

namespace TORRELIO.Common
{
	/// <summary>Provides thead-safe access to Speak and SpeakAsync.</summary>
	public static class Speaker
	{
		#region Constants and Fields

		/// <summary>The American English culture name.</summary>
		private const string AmericanEnglishCultureName = "en-US";
		#endregion

		#region Public Methods and Operators

		/// <summary>Synthesizes text to the default system audio device.</summary>
		/// <param name="textToSpeak">The text to speak.</param>
		public static void Speak(string textToSpeak)
		{
			// Speak blocks until the speech ends, so the synthesizer can be disposed right after.
			using (var speaker = new SpeechSynthesizer())
			{
				// Fixing the prompt to en-US keeps pronunciation independent of the machine's
				// culture.
				var promptBuilder = new PromptBuilder(new CultureInfo(AmericanEnglishCultureName));
				promptBuilder.AppendText(textToSpeak);
				speaker.Speak(promptBuilder);
			}
		}

		/// <summary>Synthesizes text to the default system audio device aysynchronously.</summary>
		/// <param name="textToSpeak">The text to speak.</param>
		public static Prompt SpeakAsync(string textToSpeak)
		{
			// Each call gets its own synthesizer, so concurrent calls share no synthesizer state.
			// SpeakAsync returns before the speech finishes, and the synthesizer is disposed when
			// it has finished.
			var speaker = new SpeechSynthesizer();
			speaker.SpeakCompleted += (sender, e) => speaker.Dispose();
			var promptBuilder = new PromptBuilder(new CultureInfo(AmericanEnglishCultureName));
			promptBuilder.AppendText(textToSpeak);
			return speaker.SpeakAsync(promptBuilder);
		}
		#endregion
	}
}
