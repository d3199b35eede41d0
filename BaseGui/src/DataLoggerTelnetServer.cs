/*
 * Serves telnet sessions whose command prompts all get this server's data logger and parent form,
 * with echo and prompting turned off and semicolon line endings for two product types.
 */
using System.Windows.Forms;

using SendReceive;

namespace BaseGui
{
	public class DataLoggerTelnetServer : TelnetServer
	{
		protected DataLogger dataLogger;
		protected Form parentForm;

		public DataLoggerTelnetServer(DataLogger logger, Form parent)
		{
			dataLogger = logger;
			parentForm = parent;
		}

		override public CommandPrompt NewCommandPrompt()
		{
			DataLoggerCommandPrompt prompt = new DataLoggerCommandPrompt(dataLogger, parentForm);

			// Any other product ID leaves the prompt's default settings unchanged.
			switch (dataLogger.productID)
			{
				case SqlCeWrapper.Products.PROSENSE_MX2_RADIO:
				case SqlCeWrapper.Products.PROSENSE_MX2_3G:
					prompt.echo = false;
					prompt.prompt = false;
					prompt.semicolonLineEnd = true;
					break;
			}
			
			return prompt;
		}
	}

}
