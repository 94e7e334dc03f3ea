using System;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Reflection;


namespace Welririx.Core.Report
{
	/// <summary>
	/// Report document that can be cached under a key built from the request, and that detaches
	/// itself from AppDomain unload and exit events when disposed.
	/// </summary>
	public class CrystalReportDocument : ReportDocument, IDisposable

	{  

		protected bool isCacheable;
		protected bool shareDBLogonInfo;
		protected string reportName;
		protected TimeSpan cacheTimeOut;
		

		public virtual bool IsCacheable
		{
			get { return isCacheable; }
			set { isCacheable = value; }
		}

		public virtual bool ShareDBLogonInfo
		{
			get { return shareDBLogonInfo; }
			set { shareDBLogonInfo = value; }
		}

		
		public virtual TimeSpan CacheTimeOut
		{
			get { return cacheTimeOut; }
			set { cacheTimeOut = value; }
		}
		

		/// <summary>
		/// Create the Report source object for this report
		/// </summary>
		public virtual ReportDocument CreateReport()
		{
			// Subclasses override this to return their own report type; the base returns a plain
			// instance.
			return new CrystalReportDocument();
		}


		/// <summary>
		/// Create an instance cache key for the report. 
		/// This is the key used to look in the cache for this report.
		/// </summary>
		/// <param name="request">RequestContext instance containing report parameters and rights</param>
		/// <returns>string containing the generated key</returns>
		public virtual string GetCustomizedCacheKey(RequestContext request)
		{
			string key = null;

			// The base method can be used to generate the default cache key
			key = RequestContext.BuildCompleteCacheKey(request, reportName, this.GetType(), ShareDBLogonInfo);
			
			return key;

		}


		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void CleanGlobalEvents()
		{
			// force clean the domain event. Aparently CE doesn't clean the
			// event when disposing the ReportDocument object (CE bug?). 
			// A field with no handler left (or a runtime without the field) gives null: nothing to remove.
			Delegate d = (Delegate)typeof(AppDomain).GetField("_domainUnload",
			BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(AppDomain.CurrentDomain);
			Delegate[] ds = d != null ? d.GetInvocationList() : new Delegate[0];
			for (short i = 0; i < ds.Length; i++)
			{
				Delegate ss = ds[i];
				// Only handlers whose target is this instance are removed; static handlers have a
				// null Target and are left in place.
				if (ss.Target != null && ss.Target.Equals(this))
				{
					AppDomain.CurrentDomain.DomainUnload -= (EventHandler)ss;
				}
			}

			Delegate c = (Delegate)typeof(AppDomain).GetField("_processExit",
			BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(AppDomain.CurrentDomain);
			ds = c != null ? c.GetInvocationList() : new Delegate[0];
			for (short i = 0; i < ds.Length; i++)
			{
				Delegate ss = ds[i];
				if (ss.Target != null && ss.Target.Equals(this))
				{
					AppDomain.CurrentDomain.ProcessExit -= (EventHandler)ss;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.Close();
				
				base.Dispose(disposing);
				// Runs after base.Dispose so the Crystal classes have released their handlers
				// first; any delegate still targeting this instance is then removed from the
				// AppDomain.
				this.CleanGlobalEvents(); // must be called after base dispose, due to Crystal classes and GC dependency.
				// Forces a collection and waits for finalizers so released report resources are
				// reclaimed before Dispose returns.
				GC.Collect();
				GC.WaitForPendingFinalizers();
			}

		}

		~CrystalReportDocument()
		{
			// Passes false, so a finalized instance skips Close, base dispose and event cleanup;
			// only an explicit Dispose performs them.
			Dispose(false);

		}

	}
}
