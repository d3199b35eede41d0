/*
 * Writes each data event from the parent form's data logger as one row of an extendable,
 * compressed HDF5 dataset named "/data". Open collects the names of Normal parameters and builds a
 * compound row type: a 24-byte timestamp string followed by one 8-byte double per name. The data
 * event fills a double array laid out with the same bytes, grows the dataset by one row and writes
 * it. Close releases the HDF5 handles and unsubscribes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using HDF5DotNet;

namespace BaseGui
{
  class HDFLogger : TextLogger
  {
    #region Member Variables

    private const int DIMENSIONS = 1;
    private const int DATETIMESTRING_LENGTH = 24;
    private H5FileId fileId;
    private H5DataTypeId typeId;
    private H5DataTypeId strTypeId;
    private H5DataSetId dataSetId;
    private H5DataSpaceId insertionSpace;
    private H5DataTypeId dataRow;
    private H5PropertyListId createChunked;
    private H5PropertyListId linkCreationDefaults;
    private H5PropertyListId accessCreationDefaults;
    private H5DataSpaceId memSpace;
    private H5DataSpaceId fileSpace;
    string line = string.Empty;
    long currentRow;
    long[] dims = new long[DIMENSIONS];
    long newSize;
    /// <summary>
    /// Row buffer: elements 0 to 2 carry the 24 timestamp bytes, then one double follows per Normal
    /// parameter.
    /// </summary>
    double[] data;

    #endregion

    #region Public Functions

    public HDFLogger(BaseGuiForm parent)
    {
      this.parentForm = parent;
      this.logger = parent.dataLogger;
     
    }

    public override void Open(string textFileFullPath)
    {
      ArrayList ParamArr = new ArrayList();
      string[] paramName;
      int i = 0;

      this.dims[0] = DIMENSIONS;
      this.currentRow = 0;
      this.newSize = DIMENSIONS;

      if (!isOpen)
      {
        try
        {
          for (LinkedListNode<LogData> node = logger.paramsList.First; node != null; node = node.Next)
          {
            if(node.Value.paramType == SqlCeWrapper.ParamType.Normal)
            {
              ParamArr.Add(node.Value.param);
            }
          }

          paramName = new string[ParamArr.Count];
          foreach (string v in ParamArr)
          {
            paramName[i] = v.ToString();
            i++;
          }

          // ACC_TRUNC overwrites any existing file at the path instead of appending to it.
          this.fileId = H5F.create(textFileFullPath, H5F.CreateMode.ACC_TRUNC);

          // A maximum size of -1 makes the single dimension unlimited, which the later setExtent
          // calls depend on.
          long[] maxDims = new long[] { -1 };
          this.insertionSpace = H5S.create_simple(DIMENSIONS, this.dims, maxDims);

          this.strTypeId = H5T.copy(H5T.H5Type.C_S1);
          H5T.setSize(this.strTypeId, DATETIMESTRING_LENGTH);

          // Data types
          this.typeId = H5T.copy(H5T.H5Type.NATIVE_DOUBLE);      
          // The compound size is 24 plus 8 per parameter. With 3 parameters it is 48 bytes, with
          // fields at offsets 0, 24, 32 and 40.
          this.dataRow = H5T.create(H5T.CreateClass.COMPOUND, DATETIMESTRING_LENGTH + 8 * paramName.Length);
          H5T.insert(this.dataRow, "Timestamp", 0, this.strTypeId);
          for (int j = 0; j < paramName.Length; j = j + 1)
          {
            H5T.insert(this.dataRow, paramName[j], (8 * j) + DATETIMESTRING_LENGTH, this.typeId);
          }

          // Dataset create property list
          this.createChunked = H5P.create(H5P.PropertyListClass.DATASET_CREATE);
          this.linkCreationDefaults = H5P.create(H5P.PropertyListClass.LINK_CREATE);
          this.accessCreationDefaults = H5P.create(H5P.PropertyListClass.DATASET_ACCESS);
          // Size for data chunking
          H5P.setChunk(this.createChunked, new long[] { 4096 });

          H5P.setDeflate(this.createChunked, 6);
          this.dataSetId = H5D.create(this.fileId, "/data", this.dataRow, this.insertionSpace,
                                                this.linkCreationDefaults, this.createChunked, this.accessCreationDefaults);

          // Data:
          this.data = new double[3 + paramName.Length];

          long[] sDims = { 1 };
          this.memSpace = H5S.create_simple(DIMENSIONS, sDims,new long[] { 1 });

          logger.newDataEvent += logger_newDataEvent;

          isOpen = true;
        }
        catch (Exception)
        {
          this.Close();
        }
      }
    }

    
    public override void Close()
    {
      if (isOpen)
      {
        if(this.fileId != null)
          H5F.close(this.fileId);
        if(this.dataSetId != null)
          H5D.close(this.dataSetId);
        if(this.typeId != null)
          H5T.close(this.typeId);
        if(this.memSpace != null)
          H5S.close(this.memSpace);
        if(this.insertionSpace != null)
          H5S.close(this.insertionSpace);
        if(this.dataRow != null)
          H5T.close(this.dataRow);
        if(this.createChunked != null)
          H5P.close(this.createChunked);
        if(this.linkCreationDefaults != null)
          H5P.close(this.linkCreationDefaults);
        if(this.accessCreationDefaults != null)
          H5P.close(this.accessCreationDefaults);
        // H5.Close shuts down the HDF5 library itself once the handles are released.
        H5.Close();

        logger.newDataEvent -= logger_newDataEvent;
        isOpen = false;
        
      }
    }

    #endregion

    #region Private Functions

    void logger_newDataEvent(LogDataList paramsList)
    {
      if (this.logger.pausePurge == 0)
      {
        try
        {
          string timestamp = this.logger.paramsList.timeStamp.ToLocalTime().
            ToString();
          this.AddTimestampToRow(timestamp, ref data);
          // Parameter values start after the three timestamp doubles.
          int ii = 3;

          foreach (LogData p in paramsList)
          {
            if (p.paramType == SqlCeWrapper.ParamType.Normal)
            {
              // A null or unparseable text is stored as -1.
              if (p.text != null)
              {
                double d;
                string str = p.text;

                if (Double.TryParse(str, out d))
                {
                  data[ii] = d;
                }
                else
                {
                   data[ii] = -1;
                }
              }
              else
              {
                data[ii] = -1;
              }

              // Only Normal parameters advance the index, matching the fields inserted in Open.
              // More Normal parameters than at Open run past the array, and the exception path
              // calls Close.
              ii++;
            }
          }

          // Post-increment: the first event extends to 1 row (the initial size) and writes row 0.
          // The second extends to 2 and writes row 1, so the extent always equals currentRow + 1.
          H5D.setExtent(dataSetId, new long[] { newSize++ });

          this.fileSpace = H5D.getSpace(dataSetId);
          // Selects the single row at the current index as the file-side target.
          H5S.selectHyperslab(this.fileSpace, H5S.SelectOperator.SET, new long[] { currentRow++ }, new long[] { 1 } );

          // The double buffer is written under the compound type, so its raw bytes are read as the
          // timestamp string followed by the values.
          H5D.write<double>(dataSetId, dataRow, memSpace, this.fileSpace, new H5PropertyListId(H5P.Template.DEFAULT), new H5Array<double>(data));
          // The file space is fetched and released on each event because setExtent changes its
          // size.
          H5S.close(this.fileSpace);
        }
        catch (Exception)
        {
          this.Close();
        }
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
    }
    
    /// <summary>
    /// Turns an ASCII timestamp string into three doubles so that it fills the row's 24-byte string
    /// field.
    /// </summary>
    private void AddTimestampToRow(string theTimeStamp, ref double[] theRow)
    {
      byte[] timestampBytes = new byte[DATETIMESTRING_LENGTH];

      //data string into byte arr
      byte[] sourceBytes = System.Text.Encoding.ASCII.GetBytes(theTimeStamp);
      // Unused bytes stay zero: a 20-character string fills bytes 0 to 19 and leaves bytes 20 to
      // 23 zero. A string over 24 bytes makes CopyTo throw.
      sourceBytes.CopyTo(timestampBytes, 0);

      //doulbe row[0] = byte arr {bytes 0 - 7}
      theRow[0] = BitConverter.ToDouble(timestampBytes, 0);
      //double row[1] = byte arr {bytes 8 - 15} 
      theRow[1] = BitConverter.ToDouble(timestampBytes, 8);
      //double row[2] = byte arr {bytes 16 - 23}
      theRow[2] = BitConverter.ToDouble(timestampBytes, 16);

    }
    #endregion
	
	}
}
