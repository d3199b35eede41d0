/*
 * Base logger whose Open and Close do nothing. Subclasses override both, and Dispose calls Close.
 */
using System;
using HDF5DotNet;
using DraveLia;

namespace BaseGui
{
  class TextLogger : IDisposable
  {
    #region Member Variables

    protected const string delimiter = ",";
    protected DataLogger logger;
    protected BaseGuiForm parentForm;
    /// <summary>
    /// Static, so every logger instance shares one open flag.
    /// </summary>
    protected static bool isOpen;

    #endregion
	
    #region Constructors

    public TextLogger()
    {
    }

    #endregion

    #region Public Functions

    public virtual void Open(string textFileFullPath)
    {
    }

    public virtual void Close()
    {
    }

    #endregion

    #region Dispose
    
    public void Dispose()
    {
      this.Close();
    }

    #endregion

  }
}
