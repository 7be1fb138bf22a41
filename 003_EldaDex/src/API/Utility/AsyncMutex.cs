/*
 * Runs delegates one at a time behind a SemaphoreSlim, releasing it in finally so a throwing
 * delegate never leaves it held. Passing in an existing semaphore lets several instances share one
 * lock. It is not reentrant: with a one-count semaphore, calling RunAsync from inside a delegate
 * on the same lock waits forever.
 */
namespace EldaDex.API.Utility;

class AsyncMutex
{
	private readonly SemaphoreSlim _stateMutex;

	public AsyncMutex()
		: this(new SemaphoreSlim(1,1))
	{

	}

	public AsyncMutex(SemaphoreSlim stateMutex)
	{
		_stateMutex = stateMutex;
	}

    public async Task<T> RunAsync<T>(Func<Task<T>> func)
    {
        await _stateMutex.WaitAsync();
        try
        {
            return await func();
        }
        finally
        {
            _stateMutex.Release();
        }
    }

    public async Task RunAsync(Func<Task> func)
    {
        await _stateMutex.WaitAsync();
        try
        {
            await func();
        }
        finally
        {
            _stateMutex.Release();
        }
    }

    public async Task RunAsync(Action func)
    {
        await _stateMutex.WaitAsync();
        try
        {
            func();
        }
        finally
        {
            _stateMutex.Release();
        }
    }
}
