// Stand-in for Ocean Optics' OmniDriver .NET wrapper (OmniDriver.NETWrapper in NETOmniDriver-NET40.dll),
// the driver of the USB spectrometer ChameleonGui reads its peak wavelength from. The vendor's driver
// can't be had here: this stand-in finds no spectrometer. Only the members ChameleonGui calls.
namespace OmniDriver
{
	public class NETWrapper
	{
		/// <summary>Opens every attached spectrometer and returns how many there are (none here).</summary>
		public int openAllSpectrometers()
		{
			return 0;
		}

		public void closeAllSpectrometers()
		{
		}

		public string getName(int spectrometerIndex)
		{
			return "";
		}

		/// <summary>Integration time in microseconds.</summary>
		public void setIntegrationTime(int spectrometerIndex, int usec)
		{
		}

		public void setBoxcarWidth(int spectrometerIndex, int numberOfPixelsOnEitherSideOfCenter)
		{
		}

		/// <summary>Intensity of a saturated pixel.</summary>
		public int getMaximumIntensity(int spectrometerIndex)
		{
			return 65535;
		}

		/// <summary>Wavelength (nm) of each pixel.</summary>
		public double[] getWavelengths(int spectrometerIndex)
		{
			return new double[0];
		}

		/// <summary>One spectrum: an intensity per pixel.</summary>
		public double[] getSpectrum(int spectrometerIndex)
		{
			return new double[0];
		}
	}
}
