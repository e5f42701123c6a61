// Stand-in for the debug console plug-in (SRF, SRF.Service, SRDebugger.Services,
// SRDebugger.Services.Implementation): a registry of services; the debug service is made once.
using System;
using System.Collections.Generic;
using SRDebugger.Services;
using SRDebugger.Services.Implementation;

namespace SRF
{
	/// <summary>The scripts name this namespace; nothing in it is called.</summary>
	internal static class Namespace { }
}

namespace SRF.Service
{
	public static class SRServiceManager
	{
		static Dictionary<Type, object> services = new Dictionary<Type, object>();
		static Dictionary<Type, Func<object>> makers = new Dictionary<Type, Func<object>>
		{
			{ typeof(IDebugService), () => new DebugService() },
			{ typeof(IConsoleService), () => new StandardConsoleService() },
		};

		public static bool HasService<T>() where T : class { return services.ContainsKey(typeof(T)); }

		/// <summary>The registered service, made and registered on first use.</summary>
		public static T GetService<T>() where T : class
		{
			if (!HasService<T>()) RegisterService<T>(makers[typeof(T)]());
			return (T)services[typeof(T)];
		}

		public static void RegisterService<T>(object service) where T : class { services[typeof(T)] = service; }
	}
}

namespace SRDebugger.Services
{
	public interface IDebugService { }

	public interface IConsoleService { }
}

namespace SRDebugger.Services.Implementation
{
	/// <summary>Registers itself when made.</summary>
	public class StandardConsoleService : IConsoleService
	{
		public StandardConsoleService() { SRF.Service.SRServiceManager.RegisterService<IConsoleService>(this); }
	}

	public class DebugService : IDebugService { }
}
