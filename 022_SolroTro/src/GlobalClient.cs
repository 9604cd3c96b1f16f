/*
 * Settings and team-migration calls that hand all transport to the inherited UPSClient helpers.
 * Each method pairs one route constant with its request and response types. The async variants
 * mirror the sync ones and pass the per-call timeout through unchanged.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SolroTro.Models;
using SolroTro.src;

namespace SolroTro
{
    public class GlobalClient : UPSClient
    {
        const string GetSettingsPath = "Global/GetSettings";
        const string SetSettingsPath = "Global/SetSettings";
        const string MigratePath = "Global/Migrate";
        public GlobalClient(string apiUrl = null, int timeOutInSeconds = 0) : base(apiUrl, timeOutInSeconds)
        {
        }
        public SettingsResponse GetSettings(SettingsRequest request, int timeOutInSeconds = 0)
        {
            return RequestResponse<SettingsResponse>(request, GetSettingsPath, timeOutInSeconds);
        }
        public SettingsSetResponse SetSettings(SettingsSetRequest request, int timeOutInSeconds = 0)
        {
            return RequestResponse<SettingsSetResponse>(request, SetSettingsPath, timeOutInSeconds);
        }

        public async Task<SettingsResponse> GetSettingsAsync(SettingsRequest request, int timeOutInSeconds = 0)
        {
            return await RequestResponseAsync<SettingsResponse>(request, GetSettingsPath, timeOutInSeconds);
        }
        public async Task<SettingsSetResponse> SetSettingsAsync(SettingsSetRequest request, int timeOutInSeconds = 0)
        {
            return await RequestResponseAsync<SettingsSetResponse>(request, SetSettingsPath, timeOutInSeconds);
        }
        public MigrateResponse MigrateTeam(int teamId)
        {
            // Builds the request from the inherited _appSecret and the given team id. Unlike the
            // settings methods, it passes no per-call timeout.
            var request = new MigrateRequest { AppSecret = _appSecret, TeamId = teamId };
            return RequestResponse<MigrateResponse>(request, MigratePath);
        }
    }
}
