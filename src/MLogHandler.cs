/*
 * Installs itself as Unity's logger handler when constructed and passes every message and
 * exception unchanged to the handler that was active before.
 */
using UnityEngine;
using System;
using ZenleRex;

public class MLogHandler : ILogHandler {
    private readonly ILogHandler _defaultLogHandler;

    public MLogHandler(){
        // The previous handler must be saved before it is replaced; otherwise forwarding would
        // call back into this object.
        _defaultLogHandler = Debug.logger.logHandler;
        Debug.logger.logHandler = this;
    }

    public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args){
        _defaultLogHandler.LogFormat(logType,context,format,args);
    }

    public void LogException(Exception exception, UnityEngine.Object context){
        _defaultLogHandler.LogException(exception,context);
    }
}
