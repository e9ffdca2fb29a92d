/*
 * Coordinates which client and account the bet-input screens work on. BetInputIdentityCoordinator
 * is one shared instance that guards changes with a one-slot SemaphoreSlim:
 * BeginAcquireIdentityCoordinationToken waits for the slot up to a timeout, and
 * EndAcquireIdentityCoordinationToken turns a successful wait into a token whose Dispose frees the
 * slot. The coordinator is also its own service factory; the services it creates write Identifier
 * or AccountIdentifier through a captured setter, and only the account setter raises
 * AccountIdentifierChanged. The services do not consult the semaphore themselves, so the caller
 * must take the token before using them.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CALRIRIX.Business.AccountManagement.Coordination
{
  public interface IAbstractIdentifier
  {
    bool IsLoaded { get; }
  }

  public interface IAbstractIdentifier<T> : IAbstractIdentifier
  {
    T Details { get; }
  }

  /// <summary>An account the screens share, with its details.</summary>
  public class AccountIdentifier : IAbstractIdentifier<IAccountDetails>
  {
    public AccountIdentifier(IAccountDetails details)
    {
      Details = details;
    }

    /// <summary>
    /// Having details is what counts as loaded.
    /// </summary>
    public bool IsLoaded => Details != null;
    public IAccountDetails Details { get; }
  }

  public class AccountIdentifierChangedEventArgs : EventArgs
  {
    public AccountIdentifierChangedEventArgs(IAbstractIdentifier<IAccountDetails> identifier)
    {
      Identifier = identifier;
    }

    public IAbstractIdentifier<IAccountDetails> Identifier { get; }
  }

  public class TokenAcquisitionException : Exception
  {
    public TokenAcquisitionException(string message) : base(message)
    {
    }
  }

  /// <summary>Sets one of the coordinator's identifiers (the client, or the client's account).</summary>
  public class AbstractIdentityCoordinationService<T>
  {
    /// <summary>
    /// The setter captured by the coordinator that created this service.
    /// </summary>
    private readonly Action<T> m_update;

    internal AbstractIdentityCoordinationService(Action<T> update)
    {
      m_update = update;
    }

    public void UpdateIdentifier(T identifier)
    {
      m_update(identifier);
    }
  }

  public interface ICoordinatationServiceFactory
  {
    AbstractIdentityCoordinationService<IAbstractIdentifier> CreateIdentifierService();
    AbstractIdentityCoordinationService<IAbstractIdentifier<IAccountDetails>> CreateAccountIdentifierService();
  }

  public abstract class AbstractIdentityCoordinator<T>
  {
    public abstract ICoordinatationServiceFactory Factory { get; }
  }

  /// <summary>The right to change the shared identity, held until disposed.</summary>
  public class IdentityCoordinationToken<T> : IDisposable
  {
    private readonly SemaphoreSlim m_lock;

    internal IdentityCoordinationToken(T coordinator, SemaphoreSlim @lock)
    {
      Coordinator = coordinator;
      m_lock = @lock;
    }

    public T Coordinator { get; }

    public void Dispose()
    {
      // Releases the slot taken by the wait; disposing the same token twice would release beyond
      // the semaphore's maximum of one and throw SemaphoreFullException.
      m_lock.Release();
    }
  }

  public interface IBetInputCoordinator
  {
    IAbstractIdentifier<IAccountDetails> AccountIdentifier { get; }
    event EventHandler<AccountIdentifierChangedEventArgs> AccountIdentifierChanged;
    event EventHandler RefreshStarted;
    IAsyncResult BeginAcquireIdentityCoordinationToken(int timeoutMilliseconds, AsyncCallback callback, object state);
    IdentityCoordinationToken<AbstractIdentityCoordinator<IBetInputCoordinator>> EndAcquireIdentityCoordinationToken(IAsyncResult result);
  }

  /// <summary>
  /// The client and account the bet-input screens share: a screen that changes them first takes the
  /// coordination token (one holder at a time); every screen hears AccountIdentifierChanged.
  /// </summary>
  public class BetInputIdentityCoordinator : AbstractIdentityCoordinator<IBetInputCoordinator>, IBetInputCoordinator, ICoordinatationServiceFactory
  {
    /// <summary>
    /// At most one token holder: the initial and maximum counts are both one.
    /// </summary>
    private readonly SemaphoreSlim m_token = new SemaphoreSlim(1, 1);

    public static BetInputIdentityCoordinator Instance { get; } = new BetInputIdentityCoordinator();

    public IAbstractIdentifier Identifier { get; private set; }
    public IAbstractIdentifier<IAccountDetails> AccountIdentifier { get; private set; }
    public override ICoordinatationServiceFactory Factory => this;

    public event EventHandler<AccountIdentifierChangedEventArgs> AccountIdentifierChanged;
    public event EventHandler RefreshStarted;

    public IAsyncResult BeginAcquireIdentityCoordinationToken(int timeoutMilliseconds, AsyncCallback callback, object state)
    {
      // WaitAsync yields true when the slot was taken and false when the timeout passed first; -1
      // waits without a limit.
      var task = m_token.WaitAsync(timeoutMilliseconds);
      var source = new TaskCompletionSource<bool>(state);
      task.ContinueWith(t =>
      {
        // The bool is passed on unchanged, and the callback gets the same task that the method
        // returns.
        source.SetResult(t.Result);
        callback?.Invoke(source.Task);
      });
      return source.Task;
    }

    public IdentityCoordinationToken<AbstractIdentityCoordinator<IBetInputCoordinator>> EndAcquireIdentityCoordinationToken(IAsyncResult result)
    {
      // False means no slot was taken, so no token is created and nothing must be released.
      if (!((Task<bool>)result).Result)
        throw new TokenAcquisitionException("The identity coordination token was not free in time");
      return new IdentityCoordinationToken<AbstractIdentityCoordinator<IBetInputCoordinator>>(this, m_token);
    }

    public AbstractIdentityCoordinationService<IAbstractIdentifier> CreateIdentifierService()
    {
      // Sets Identifier without raising any event.
      return new AbstractIdentityCoordinationService<IAbstractIdentifier>(id => Identifier = id);
    }

    public AbstractIdentityCoordinationService<IAbstractIdentifier<IAccountDetails>> CreateAccountIdentifierService()
    {
      return new AbstractIdentityCoordinationService<IAbstractIdentifier<IAccountDetails>>(id =>
      {
        AccountIdentifier = id;
        // Raised on the thread that called UpdateIdentifier, after the property has been updated.
        AccountIdentifierChanged?.Invoke(this, new AccountIdentifierChangedEventArgs(id));
      });
    }
  }
}
