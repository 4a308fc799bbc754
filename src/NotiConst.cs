/*
 * Holds shared message-name string constants for dispatch, update, extract, download and progress
 * notices, plus an integer login code.
 */
using UnityEngine;

public class NotiConst
{
    //定义消息常量 
    public const string START_UP = "StartUp";
    public const string DISPATCH_MESSAGE = "DispatchMessage";
    public const string UPDATE_MESSAGE = "UpdateMessage";
    public const string UPDATE_EXTRACT = "UpdateExtract";
    public const string UPDATE_DOWNLOAD = "UpdateDownload";
    public const string UPDATE_PROGRESS = "UpdateProgress";
    public const int Login = 0x01;
}
