/*
 * Registers a logged parameter for a product in the tblParams table of the SQL Server Compact
 * database, and mirrors it in two in-memory caches: one keyed by product and name, the other by
 * id. Three thin overloads supply a default type or access level and hand off to SaveParamFull.
 * SaveParamFull does all its work under syncRoot, and only while the connection is open. A known
 * parameter is rewritten only when a tracked setting changed, and an unknown one is inserted only
 * when logging is requested.
 */
using System;
using System.Dynamic;
using System.Data.SqlServerCe;
using System.Linq.Expressions;

namespace BaseGui
{
	public partial class SqlCeWrapper
	{
		/// <summary>
		/// Uses ParamType.Normal and AccessLevel.Unkown.
		/// </summary>
		internal bool SaveParam(Products p,String param, String description, int flushIntervalMs, bool log)
		{
			return(SaveParamFull(p,param,description,flushIntervalMs,log,ParamType.Normal,AccessLevel.Unkown));
		}

		internal bool SaveParamWithType(Products p,String param, String description, int flushIntervalMs, bool log,ParamType type)
		{
			return (SaveParamFull(p,param,description,flushIntervalMs,log,type,AccessLevel.Unkown));
		}

		internal bool SaveParamWithAccess(Products p,String param, String description, int flushIntervalMs, bool log, AccessLevel a )
		{
			return (SaveParamFull(p,param,description,flushIntervalMs,log,ParamType.Normal,a));
		}

		/// <summary>
		/// Returns true only after inserting a new row. An update, an unchanged entry, a closed
		/// connection or an unlogged new parameter all return false.
		/// </summary>
		internal bool SaveParamFull(Products p,String param, String description, int flushIntervalMs, bool log,ParamType type,AccessLevel access)
		{
			bool retValue=false;
			lock(syncRoot)
			{
				if (IsOpen)
				{
					LogData ld;
					if (logsByProduct[p].TryGetValue(param, out ld))
					{
						// paramType is not compared, so a change of type alone writes nothing.
						if (ld.description != description || 
							ld.defaultInterval != flushIntervalMs ||
							ld.defaultLog!=log ||
							ld.accessLevel!=access)
						{
							//Update SqLCe db
							SqlCeCommand scCmd = connection.CreateCommand();
							scCmd.CommandText = "UPDATE tblParams SET Description=@Description,DefaultInterval=@DefaultInterval,FlushInterval=@FlushInterval,DefaultLog=@DefaultLog,Log=@Log,AccessLevel=@Access WHERE ParamID=@ParamID " ;
							scCmd.Parameters.Clear();
							scCmd.Parameters.Add("@Description", description);
							// A user-set interval survives a default change. With old default 1000
							// and a new one of 500, interval 1000 becomes 500, but interval 2000
							// stays 2000.
							if (ld.interval == ld.defaultInterval)
								scCmd.Parameters.Add("@FlushInterval",flushIntervalMs);
							else
								scCmd.Parameters.Add("@FlushInterval",ld.interval);
							scCmd.Parameters.Add("@DefaultInterval", flushIntervalMs);
							// The log flag follows the same rule as the interval: it takes the new
							// default only when it still equals the old one.
							if (ld.log==ld.defaultLog)
								scCmd.Parameters.Add("@Log", log);
							else
								scCmd.Parameters.Add("@Log", ld.log);
							scCmd.Parameters.Add("@DefaultLog", log);
							scCmd.Parameters.Add("@ParamType", (int)type);
							scCmd.Parameters.Add("@Access", (int)access); 
							scCmd.Parameters.Add("@ParamID", ld.ParamID);
							scCmd.ExecuteNonQuery();
							scCmd.Dispose();

							// The cached values are refreshed to match the row just written.
							if (ld.interval == ld.defaultInterval)
								ld.interval = flushIntervalMs;
							ld.defaultInterval = flushIntervalMs;
							if (ld.log == ld.defaultLog)
								ld.log = log;
							ld.defaultLog = log;
							ld.accessLevel = access;
							ld.description = description;
						}
					}
					else
					{
						// A new parameter with log false is neither stored nor cached.
						if (log ) 
						{

							//Insert into params
							SqlCeCommand scCmd = connection.CreateCommand();
							scCmd.CommandText = "INSERT INTO tblParams (Product, Param,Description,FlushInterval,DefaultInterval,Log,DefaultLog,ParamType,AccessLevel) VALUES(@Product,@Param,@Description,@FlushInterval,@DefaultInterval,@Log,@DefaultLog,@ParamType,@Access) " ;
							scCmd.Parameters.Add("@Product", (int)p);
							scCmd.Parameters.Add("@Param", param);
							scCmd.Parameters.Add("@Description", description);
							scCmd.Parameters.Add("@FlushInterval", flushIntervalMs);
							scCmd.Parameters.Add("@DefaultInterval", flushIntervalMs);
							scCmd.Parameters.Add("@Log", log);

							scCmd.Parameters.Add("@DefaultLog", log);
							scCmd.Parameters.Add("@ParamType", (int)type);
							scCmd.Parameters.Add("@Access", (int)access); 

							scCmd.ExecuteNonQuery();
							retValue=true;

							// Reads the id generated by the insert just run on this connection,
							// which comes back as a Decimal.
							scCmd.CommandText = "SELECT @@IDENTITY";
							scCmd.Parameters.Clear();
							Decimal paramID = (Decimal)ExecuteScalar(scCmd);
							scCmd.Dispose();

							LogData ld2=new LogData();
							ld2.ParamID=Decimal.ToInt32(paramID);
							ld2.param=param;
							ld2.description=description;
							ld2.interval = flushIntervalMs;
							ld2.defaultInterval = flushIntervalMs;
							ld2.paramType = type;
							ld2.log=log;
							ld2.defaultLog=log;
							ld2.accessLevel=access;
							// Zero timestamps and dataValid false mark the new entry as having no
							// recorded value yet.
							ld2.timeStamp=new DateTime(0);
							ld2.databaseTimeStamp=new DateTime(0);
							ld2.dataValid=false;

							logsByProduct[p].Add(ld2.param,ld2);
							logDataById.Add(ld2.ParamID, ld2);
						}
					}
				}
			}
			return (retValue);

		}

	}
}
