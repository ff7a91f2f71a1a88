// Stand-in for the outside servers (sign-in host, internal API, tunnel hub, logging service); not the real service.
using Renvano.Common.Internal.Api.Contracts.Account;

namespace Stubs.Server;

public static class StubServer
{
    /// <summary>
    /// Builds the stand-in. Arguments: --urls, --data (the JSON data file, by default data.json
    /// beside the program) and --tokenLifetimeSeconds (overrides the data file's lifetime).
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var state = new StubState(builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json"),
            builder.Configuration.GetValue<int?>("tokenLifetimeSeconds"));
        builder.Services.AddSingleton(state);
        builder.Services.AddSignalR();

        var app = builder.Build();

        // Sign-in host
        var account = app.MapGroup("/account").AddEndpointFilter(Serialized(state, requiresUser: false));
        account.MapPost("/loginuser", (LoginUserRequest request) => LoginUser(state, request));
        account.MapPost("/loginwith2fa", (LoginWith2faRequest request) => LoginWith2fa(state, request));
        account.MapPost("/loginrefresh", (LoginRefreshRequest request) => LoginRefresh(state, request));
        account.MapPost("/logoutuser", (LogoutUserRequest request) =>
        {
            if (state.RefreshTokens.TryRemove(request.RefreshToken ?? "", out var session))
                state.Tokens.TryRemove(session.Token, out _);
            return new LogoutUserResponse();
        });

        // Internal API
        ApiRoutes.Map(app.MapGroup("").AddEndpointFilter(Serialized(state, requiresUser: true)), state);

        // Core host: tunnel hub and logging service
        app.MapHub<TunnelHub>("/tunnel");
        app.MapPost("/api/logging/log", (HttpRequest request) => Log(state, request, "message"));
        app.MapPost("/api/logging/logexception", (HttpRequest request) => Log(state, request, "exception", "filePath", "memberName"));

        return app;
    }

    /// <summary>
    /// Runs one request at a time against the state; with requiresUser, only for a live bearer
    /// token, whose user the handlers find through Caller.
    /// </summary>
    private static Func<EndpointFilterInvocationContext, EndpointFilterDelegate, ValueTask<object?>> Serialized(StubState state, bool requiresUser) =>
        async (context, next) =>
        {
            var user = state.UserOf(context.HttpContext.Request);
            if (requiresUser && user == null)
                return Results.Unauthorized();
            context.HttpContext.Items[nameof(StubUser)] = user;

            await state.Gate.WaitAsync();
            try
            {
                return await next(context);
            }
            finally
            {
                state.Gate.Release();
            }
        };

    public static StubUser Caller(HttpContext context) => (StubUser)context.Items[nameof(StubUser)]!;

    private static LoginUserResponse LoginUser(StubState state, LoginUserRequest request)
    {
        var user = state.Data.Users.FirstOrDefault(u => string.Equals(u.Email, request.Email, StringComparison.OrdinalIgnoreCase));
        if (user == null || user.Password != request.Password)
            return new LoginUserResponse { StatusCode = LoginStatusCode.InvalidCredentials, StatusMessage = "Wrong email or password", Email = request.Email };

        if (!string.IsNullOrEmpty(user.TwoFactorCode))
        {
            var twoFactorToken = StubState.NewToken();
            state.TwoFactorTokens[twoFactorToken] = user.Id;
            return new LoginUserResponse { StatusCode = LoginStatusCode.TwoFactorRequired, Email = user.Email, TwoFactorToken = twoFactorToken };
        }

        var session = state.Issue(user);
        return new LoginUserResponse
        {
            StatusCode = LoginStatusCode.Success,
            Email = user.Email,
            Token = session.Token,
            RefreshToken = session.RefreshToken,
            TokenValidUntil = session.ValidUntil
        };
    }

    private static LoginWith2faResponse LoginWith2fa(StubState state, LoginWith2faRequest request)
    {
        var user = state.TwoFactorTokens.TryGetValue(request.TwoFactorToken ?? "", out var userId) ? state.Data.Users.First(u => u.Id == userId) : null;
        if (user == null || user.TwoFactorCode != request.TwoFactorCode)
            return new LoginWith2faResponse { StatusCode = LoginStatusCode.InvalidCredentials, StatusMessage = "Wrong two-factor code" };

        state.TwoFactorTokens.Remove(request.TwoFactorToken!);
        var session = state.Issue(user);
        return new LoginWith2faResponse { StatusCode = LoginStatusCode.Success, Token = session.Token, RefreshToken = session.RefreshToken, TokenValidUntil = session.ValidUntil };
    }

    private static LoginRefreshResponse LoginRefresh(StubState state, LoginRefreshRequest request)
    {
        if (!state.RefreshTokens.TryGetValue(request.RefreshToken ?? "", out var old)
            || !string.Equals(old.User.Email, request.Email, StringComparison.OrdinalIgnoreCase)
            || !state.RefreshTokens.TryRemove(old.RefreshToken, out _))
            return new LoginRefreshResponse { StatusCode = LoginStatusCode.InvalidCredentials, StatusMessage = "Refresh token rejected" };

        var session = state.Issue(old.User);
        return new LoginRefreshResponse { StatusCode = LoginStatusCode.Success, Token = session.Token, RefreshToken = session.RefreshToken, TokenValidUntil = session.ValidUntil };
    }

    private static async Task<IResult> Log(StubState state, HttpRequest request, params string[] fields)
    {
        var user = state.UserOf(request);
        if (user == null)
            return Results.Unauthorized();

        var form = await request.ReadFormAsync();
        var entry = $"[{user.Email}] {string.Join(" | ", fields.Select(f => $"{f}: {form[f]}"))}";
        state.Logs.Enqueue(entry);
        Console.WriteLine($"log {entry}");
        return Results.Ok();
    }
}
