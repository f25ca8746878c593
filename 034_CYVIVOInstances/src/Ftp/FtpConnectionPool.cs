/*
 * Keeps one pool per combination of FTP host, port, user and password. Each pool uses a semaphore
 * to cap how many logged-in FtpClient connections are rented at once, and holds returned
 * connections in an idle bag. RentAsync takes a semaphore slot, then hands back an idle connection
 * that passes a probe or logs in a new one. Each successful rent must be followed by exactly one
 * Return, which keeps or disposes the connection and frees the slot.
 */
using CoreFtp;
using CYVIVO.Domain.Validation;
using System;
using System.Collections.Concurrent;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace CYVIVO.Instances.Ftp
{
  /// <summary>
  /// 按 FTP 服务器（配置标识）复用已登录连接的轻量连接池。
  /// 典型场景：文件上传（FtpFactory）。
  /// 同一服务器的并发请求不再反复 TCP+登录，降低高频上传时的连接开销。
  /// </summary>
  internal sealed class FtpConnectionPool
  {
    //单次等待可用连接的上限，超时后抛连接繁忙异常
    private static readonly TimeSpan RentTimeout = TimeSpan.FromSeconds(60);

    //按服务器标识(host|port|user|pwd)缓存的连接池
    private static readonly ConcurrentDictionary<string, FtpConnectionPool> Pools
      = new ConcurrentDictionary<string, FtpConnectionPool>();

    private readonly FtpClientConfiguration configuration;
    /// <summary>
    /// Each slot stands for one rented connection; connections sitting in the idle bag hold no
    /// slot.
    /// </summary>
    private readonly SemaphoreSlim slots;
    private readonly ConcurrentBag<PooledFtpConnection> idle
      = new ConcurrentBag<PooledFtpConnection>();

    private FtpConnectionPool(FtpClientConfiguration configuration)
    {
      this.configuration = configuration;
      //最大同时使用的连接数（含使用中），由 ftp.maxPoolSize 配置
      var maxSize = AppRuntime.Config.Get("ftp.maxPoolSize", 4);
      // A zero or negative setting falls back to 4, because a semaphore with zero count would make
      // every rent time out. For example, ftp.maxPoolSize = 0 yields SemaphoreSlim(4, 4).
      if (maxSize <= 0)
        maxSize = 4;
      this.slots = new SemaphoreSlim(maxSize, maxSize);
    }

    /// <summary>
    /// 按 host|port|user|pwd 获取（或创建）与配置对应的连接池。
    /// 改配置即切新池，旧池空闲连接自然淘汰，避免复用旧身份的会话
    /// （密码也纳入 key，防止改密后仍复用旧会话）。
    /// </summary>
    public static FtpConnectionPool GetOrCreate(FtpClientConfiguration configuration)
    {
      var key = $"{configuration.Host}|{configuration.Port}|{configuration.Username}|{configuration.Password}";
      // Under a race, GetOrAdd may build more than one pool, but only one is stored per key.
      // Nothing here removes a pool once it is added.
      return Pools.GetOrAdd(key, _ => new FtpConnectionPool(configuration));
    }

    /// <summary>
    /// 租用一个可用连接。优先复用空闲连接（先探活），否则在容量内新建。
    /// forceNew=true 时丢弃一个空闲连接并强制新建（用于陈旧连接重试）。
    /// 等待上限 60s，超时抛 ValidationException。
    /// </summary>
    public async Task<PooledFtpConnection> RentAsync(bool forceNew)
    {
      if (!await slots.WaitAsync(RentTimeout))
        throw new ValidationException("FTP连接繁忙，请稍后重试".L10N());

      try
      {
        if (forceNew)
        {
          // Only one idle connection is dropped; any others stay in the bag for later renters.
          if (idle.TryTake(out var stale))
            stale.Dispose();
        }
        else
        {
          // Each idle connection is probed in turn. Dead ones are disposed and the loop moves on,
          // so stale connections drain away here before any new login is attempted.
          while (idle.TryTake(out var pooled))
          {
            if (await IsAliveAsync(pooled))
            {
              pooled.IsReused = true;
              return pooled;
            }

            pooled.Dispose();
          }
        }

        var client = new FtpClient(configuration);
        try
        {
          await client.LoginAsync();
        }
        catch (Exception ex)
        {
          client.Dispose();
          AppRuntime.Logger.Error("FTP连接失败，请检查ftp地址、用户名、密码等配置！" + JsonSerializer.Serialize(new { configuration.Host, configuration.Port, configuration.Username }), ex);
          // Login failures reach callers as a ValidationException; the inner error is logged
          // without the password.
          throw new ValidationException("FTP连接失败，请检查ftp地址、用户名、密码等配置！");
        }

        return new PooledFtpConnection(client);
      }
      catch
      {
        //未能成功租出时必须归还并发额度，避免泄露导致池永久满载
        slots.Release();
        // This covers a failed login and anything thrown while probing or disposing. The slot-wait
        // timeout above is thrown before the try, so no slot was taken in that case.
        throw;
      }
    }

    /// <summary>
    /// 归还连接。healthy=true 且连接仍存活则进入空闲池复用；
    /// 否则释放连接。两种情况都归还额度。
    /// </summary>
    public void Return(PooledFtpConnection connection, bool healthy)
    {
      // Return always releases a slot. Calling it twice for one rent would push the semaphore past
      // its maximum, and SemaphoreSlim throws SemaphoreFullException.
      if (healthy && connection.Client != null && connection.Client.IsConnected)
      {
        connection.IsReused = false;
        idle.Add(connection);
      }
      else
      {
        connection.Dispose();
      }

      slots.Release();
    }

    //空闲连接探活：IsConnected 可能陈旧，
    //用一次轻量操作（改工作目录到根）校验真实链路是否完好
    private static async Task<bool> IsAliveAsync(PooledFtpConnection connection)
    {
      var client = connection.Client;
      if (client == null || !client.IsConnected)
        return false;

      try
      {
        // Changing to the root directory is a real server round trip. It catches a dropped session
        // that IsConnected still reports as open.
        await client.ChangeWorkingDirectoryAsync("/");
        return true;
      }
      catch
      {
        return false;
      }
    }
  }

  /// <summary>
  /// 连接池租借对象：包装一个 FtpClient 及其是否为复用连接的标记。
  /// </summary>
  internal sealed class PooledFtpConnection : IDisposable
  {
    public IFtpClient Client { get; }

    //本次租借是否复用空闲连接（新建的为 false）
    public bool IsReused { get; set; }

    public PooledFtpConnection(IFtpClient client)
    {
      this.Client = client;
    }

    public void Dispose()
    {
      try
      {
        // Disposal errors are swallowed, so discarding a broken client never fails Return or the
        // cleanup in RentAsync.
        Client?.Dispose();
      }
      catch
      {
      }
    }
  }
}
