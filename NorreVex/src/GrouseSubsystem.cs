/*
 * Three enums give fixed integer values to module identifiers, PID types and module modes.
 */
using System.Xml.Serialization;
using System.ComponentModel;
using DraveLia;
using CommsLibrary;

namespace NorreVex
{
	public enum GrouseModule
	{
		/// <summary>
		/// Numbering starts at 1, so the later members run 2 to 5 and no member has the value 0.
		/// </summary>
		SBR = 1,
		PreAmp1,
		PreAmp2,
		Amp,
		SHG,
	}

    public enum GrousePIDType
    {
		Temperature = 0,

		Current,

		LightLoop,
    }

	public enum GrouseModuleMode
	{
		[Description("CurrentLoop")]
		CurrentLoop = 0,

		[Description("Light  Loop")]
		LightLoop,
	} //enum GrouseModuleMode
}
