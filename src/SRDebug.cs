/*
 * Static entry point that reaches the debug service through the service manager and sets it up,
 * creating a console service first if none is registered.
 */
using System;
using UnityEngine;
using SRF;
using SRF.Service;
using SRDebugger.Services;
using SRDebugger.Services.Implementation;

public static class SRDebug
{
    /// <summary>
    /// Gets the debugger instance.
    /// </summary>
    public static IDebugService Instance { get { return SRServiceManager.GetService<IDebugService>(); } }
    
    public const string Version = "1.2.1";

	public static void Init()
	{
        // Runs before the debug service is requested, and keeps any console service already
        // registered.
        if(!SRServiceManager.HasService<IConsoleService>())
            new StandardConsoleService();

	    // Force service creation
	    SRServiceManager.GetService<IDebugService>();
	}
}
