namespace NorreVex
{
	/// <summary>
	/// Firmware download dialog for the QualeZa pump source: the base form's Freescale download
	/// over this window's data logger (opened by NorreVexForm's bootloader button).
	/// </summary>
	public class QualeZaBootloaderForm : BaseGui.FreescaleBootloaderForm
	{
		public QualeZaBootloaderForm(BaseGui.DataLogger dataLogger)
		{
			this.dataLogger = dataLogger;
		}
	}
}
