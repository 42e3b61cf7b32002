/*
 * Runs a delete-all-maps call on a thread-pool thread and reports the outcome through the
 * event-based async pattern. ClearMaps marks the helper busy, creates an AsyncOperation for the
 * caller's context and queues ExecuteAsync. ExecuteAsync posts either the result or the caught
 * exception to one of two handlers, which raise ClearMapsCompleted and then clear the busy flag.
 */
using	System;
using	System.ComponentModel;
using	System.Runtime.CompilerServices;
using	System.Threading;

namespace	MapLoader20 {

public class	ClearMapsHelper: Component {
	//Constructor
	public	ClearMapsHelper ()
	{
		InitializeComponent();
	}

	public	ClearMapsHelper (IContainer	container)
	{
		container.Add (this);
		InitializeComponent();
	}

	bool	is_busy;
	AsyncOperation		async_operation;
	volatile bool cancelled;
	IContainer	components;

	public	bool	IsBusy
	{
		get { return is_busy; }
	}

	public	void	ClearMaps (object user_state)
	{
		// Only one run at a time: a call before the completion handler clears is_busy throws.
		if (is_busy)
			throw	new	InvalidOperationException("clear maps is already running");

		is_busy = true;
		cancelled = false;
		// Created on the calling thread, so completion callbacks are posted to that thread's
		// synchronization context.
		async_operation = AsyncOperationManager.CreateOperation (user_state);
		System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(ExecuteAsync), user_state);
	}

	void ExecuteAsync (object state)
	{
		if (System.Threading.Thread.CurrentThread.Name == null)
			System.Threading.Thread.CurrentThread.Name = "ClearMaps";
		try {
			MSAPINET.MSAPI.Result result = Program.Get_MSAPI.delete_all_maps();

			//report result
			async_operation.PostOperationCompleted(new SendOrPostCallback(ClearMapsCompletedSuccessfully), result);
		} catch (Exception e)
		{
			// An exception from the delete call is reported as a failed result carrying that
			// exception rather than escaping on the pool thread.
			async_operation.PostOperationCompleted(new SendOrPostCallback(ClearMapsAborted), e);
		}
	}

	void	ClearMapsAborted (object state)
	{
		if (ClearMapsCompleted != null)
			ClearMapsCompleted (this, new ClearMapsCompletedEventArgs (MSAPINET.MSAPI.Result.failed, (System.Exception)state, cancelled, async_operation.UserSuppliedState));

		// Cleared only after subscribers run, so a handler that calls ClearMaps again gets the
		// busy exception.
		is_busy = false;
	}

	void	ClearMapsCompletedSuccessfully (object state)
	{
		if (ClearMapsCompleted != null)
			ClearMapsCompleted (this, new ClearMapsCompletedEventArgs ((MSAPINET.MSAPI.Result)state, null, cancelled, async_operation.UserSuppliedState));

		is_busy = false;
	}

	public	void	ClearMapsCancelAsync()
	{
		ClearMapsCancelAsync (null);
	}

	public	void	ClearMapsCancelAsync(object userState)
	{
		Program.Get_MSAPI.cancel_operation ();
		// Only marks the event args as cancelled; the completion event is still raised.
		cancelled = true;
	}

	[method: MethodImpl(MethodImplOptions.Synchronized)]
	public	event	ClearMapsCompletedEventHandler		ClearMapsCompleted;

	protected	override	void Dispose(bool disposing)
	{
		if (disposing && components != null)
			components.Dispose();

		base.Dispose (disposing);
	}

	private	void	InitializeComponent()
	{
		this.components = new Container();
	}
}



public	class	ClearMapsCompletedEventArgs
	:AsyncCompletedEventArgs
{
	//private	fields
	MSAPINET.MSAPI.Result	_result;

	//constructor
	public	ClearMapsCompletedEventArgs (MSAPINET.MSAPI.Result result, System.Exception error, bool cancelled, object userState)
		:base (error, cancelled, userState)
	{
		this._result = result;
	}

	public	MSAPINET.MSAPI.Result	Result
	{
		// Throws instead of returning when the args carry an error or cancellation.
		get {RaiseExceptionIfNecessary(); return _result;}
	}

}

public delegate void ClearMapsCompletedEventHandler(object sender, ClearMapsCompletedEventArgs e);
}
