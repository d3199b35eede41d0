/*
 * Appends one CSV line per data event from the parent form's data logger to a text file. Open
 * creates an appending StreamWriter, writes a header line of the Normal parameter names, then
 * subscribes to the logger's event, and Close unsubscribes. Each row starts with the logger's
 * local timestamp, followed by the text of each Normal parameter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DraveLia;

namespace BaseGui
{
  class CSVLogger : TextLogger
  {
    #region Member Variables

    private StreamWriter file;
    private TextWriter writer;

    #endregion

    #region Public Functions

    public CSVLogger(BaseGuiForm parent)
    {
      this.parentForm = parent;
      this.logger = parent.dataLogger;
    }

    public override void Open(string textFileFullPath)
    {
      if (!isOpen)
      {
        this.file = new StreamWriter(textFileFullPath, true);
        // writer refers to the same StreamWriter as file, and all output goes through writer.
        this.writer = this.file;
        isOpen = true;
        // The header is written before subscribing, so it comes before any data row.
        parentForm_ParameterEditedEvent(this, new EventArgs());

        logger.newDataEvent += logger_newDataEvent;
      }
    }

    public override void Close()
    {
      if (isOpen)
      {
        this.file.Close();
        this.writer.Close();
        isOpen = false;

        logger.newDataEvent -= logger_newDataEvent;
      }
    }

    #endregion

    #region Private Functions

    void logger_newDataEvent(LogDataList paramsList)
    {
      // No row at all is written while pausePurge is nonzero.
      if (this.logger.pausePurge == 0)
      {
        StringBuilder outString = new StringBuilder();
        string str = string.Empty;

        outString.Append(this.logger.paramsList.timeStamp.ToLocalTime());
        outString.Append(delimiter);

        foreach (LogData p in paramsList)
        {
          if (p.paramType == SqlCeWrapper.ParamType.Normal)
          {
            if (p.text != null)
            {
              // Field width: a name longer than 7 characters pads the text to the name's length (a
              // 10-character name with text "1.5" gives "1.5" plus 7 spaces). Otherwise text over
              // 7 characters is cut to 7 ("123.45678" becomes "123.456"). Long text under a long
              // name is kept whole.
              if (p.param.Length > 7)
              {
                str = p.text.PadRight(p.param.Length);
              }
              else if (p.text.Length > 7)
              {
                str = p.text.Substring(0, 7);
              }
              else
              {
                str = p.text;
              }
            }
            else
            {
              str = string.Empty;
            }

            outString.Append(str);
            outString.Append(delimiter);
          }
        }

        this.writer.WriteLine(outString);
        this.writer.Flush();
      }
    }

    void parentForm_ParameterEditedEvent(Object sender, EventArgs args)
    {
      LinkedListNode<LogData> node;
      StringBuilder header = new StringBuilder();

      node = logger.paramsList.First;

      header.Append("Timestamp              ,");
      while (node != null)
      {
        if (node.Value.paramType == SqlCeWrapper.ParamType.Normal)
        {
          header.Append(node.Value.param);
          header.Append(delimiter);
        }
        node = node.Next;
      }
      writer.WriteLine(header);
      writer.Flush();
    }

    #endregion
	
	}
}
