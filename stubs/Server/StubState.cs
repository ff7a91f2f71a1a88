// Stand-in: the in-memory state of the stand-in server, loaded from its JSON data file; not the real service.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json;
using Renvano.Common.Internal.Api.Contracts.Enums;
using Renvano.Common.Internal.Api.Contracts.Models;
using Renvano.Common.Internal.Api.Contracts.V1_0.Gateways;

namespace Stubs.Server;

public class StubData
{
    public int TokenLifetimeSeconds { get; set; } = 3600;
    public List<StubCompany> Companies { get; set; } = new();
    public List<StubUser> Users { get; set; } = new();
    public List<StubProject> Projects { get; set; } = new();
    public List<StubAlert> Alerts { get; set; } = new();
    public List<StubAssetGroup> AssetGroups { get; set; } = new();
    public List<StubAsset> Assets { get; set; } = new();
    public List<StubEventNotification> EventNotifications { get; set; } = new();
    public List<StubGateway> Gateways { get; set; } = new();
    public List<StubWorkItem> WorkItems { get; set; } = new();
}

public class StubCompany { public long Id { get; set; } public string Name { get; set; } = ""; }

public class StubUser
{
    public long Id { get; set; }
    public string Email { get; set; } = "";
    public string Password { get; set; } = "";
    public string? TwoFactorCode { get; set; }
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string? PhoneNumber { get; set; }
    public long CompanyId { get; set; }
    public long DefaultProjectId { get; set; }
    public List<long> ProjectIds { get; set; } = new();
    public List<long> FavoriteProjectIds { get; set; } = new();
    public string FullName => FirstName + " " + LastName;
}

public class StubProject { public long Id { get; set; } public string Name { get; set; } = ""; public long CompanyId { get; set; } public bool IsActive { get; set; } }

public class StubAlert
{
    public long Id { get; set; }
    public long ProjectId { get; set; }
    public string Name { get; set; } = "";
    public bool IsActive { get; set; }
    public bool AllowAppSubscribe { get; set; }
    /// <summary>A group member alert; the others are custom alerts.</summary>
    public bool GroupMember { get; set; }
}

public class StubAssetGroup { public long Id { get; set; } public long ProjectId { get; set; } public long? AssetTypeId { get; set; } public string Name { get; set; } = ""; public string? Settings { get; set; } }

public class StubAsset { public long Id { get; set; } public long ProjectAssetId { get; set; } public long ProjectId { get; set; } public long GroupId { get; set; } public string Name { get; set; } = ""; public string? DashboardUrl { get; set; } }

public class StubEventNotification
{
    public long Id { get; set; }
    public long ProjectId { get; set; }
    public long EventDefinitionId { get; set; }
    public string EventDefinitionName { get; set; } = "";
    public string Subject { get; set; } = "";
    public bool AutoIncludeAll { get; set; }
}

public class StubGateway
{
    public long Id { get; set; }
    public string Name { get; set; } = "";
    public string SerialNumber { get; set; } = "";
    public long CompanyId { get; set; }
    public GatewaysReadListTunnelStatus TunnelStatus { get; set; }
    public string? Settings { get; set; }
}

public class StubWorkItem
{
    public long Id { get; set; }
    public long ProjectId { get; set; }
    public string Title { get; set; } = "";
    public string? Description { get; set; }
    public string? Location { get; set; }
    public MessageLevel Level { get; set; }
    public WorkItemStatus Status { get; set; }
    public string CreatedBy { get; set; } = "";
    public long AssignedToUserId { get; set; }
    public DateTimeOffset CreatedOn { get; set; }
    public DateTimeOffset? LastUpdatedOn { get; set; }
    public List<WorkItemNoteData> Notes { get; set; } = new();
}

/// <summary>An issued token pair.</summary>
public record StubSession(StubUser User, string Token, string RefreshToken, DateTime ValidUntil);

/// <summary>An app registration token with what it subscribes to.</summary>
public class StubRegistration
{
    public bool Active { get; set; } = true;
    public HashSet<long> Alerts { get; } = new();
    public HashSet<long> Assets { get; } = new();
    public HashSet<long> AssetGroups { get; } = new();
    public HashSet<long> EventNotifications { get; } = new();
}

/// <summary>
/// Everything the stand-in knows. Requests that read or change it take Gate first; tokens are
/// also read by the hub, so they live in concurrent dictionaries.
/// </summary>
public class StubState
{
    public StubData Data { get; }
    public TimeSpan TokenLifetime { get; }
    public SemaphoreSlim Gate { get; } = new(1);
    public ConcurrentQueue<string> Logs { get; } = new();
    public Dictionary<string, StubRegistration> Registrations { get; } = new();
    public Dictionary<string, long> TwoFactorTokens { get; } = new();
    public ConcurrentDictionary<string, StubSession> Tokens { get; } = new();
    public ConcurrentDictionary<string, StubSession> RefreshTokens { get; } = new();
    private int _lastCorrelationId;
    private long _lastNoteId = 1000;

    public StubState(string dataPath, int? tokenLifetimeSeconds)
    {
        Data = JsonSerializer.Deserialize<StubData>(File.ReadAllText(dataPath), new JsonSerializerOptions(JsonSerializerDefaults.Web))!;
        TokenLifetime = TimeSpan.FromSeconds(tokenLifetimeSeconds ?? Data.TokenLifetimeSeconds);
    }

    public static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24));

    public StubSession Issue(StubUser user)
    {
        var session = new StubSession(user, NewToken(), NewToken(), DateTime.UtcNow.Add(TokenLifetime));
        Tokens[session.Token] = session;
        RefreshTokens[session.RefreshToken] = session;
        return session;
    }

    /// <summary>The user of a live bearer token (header, or access_token query as SignalR sends it), else null.</summary>
    public StubUser? UserOf(HttpRequest request)
    {
        var header = request.Headers.Authorization.ToString();
        var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..] : request.Query["access_token"].ToString();
        return Tokens.TryGetValue(token, out var session) && session.ValidUntil > DateTime.UtcNow ? session.User : null;
    }

    public int NextCorrelationId() => Interlocked.Increment(ref _lastCorrelationId);

    public long NextNoteId() => ++_lastNoteId;

    /// <summary>The active registration of that token, or null.</summary>
    public StubRegistration? ActiveRegistration(string? token) =>
        token != null && Registrations.TryGetValue(token, out var registration) && registration.Active ? registration : null;

    public StubRegistration Registration(string token)
    {
        if (!Registrations.TryGetValue(token, out var registration))
            Registrations[token] = registration = new StubRegistration();
        return registration;
    }
}
