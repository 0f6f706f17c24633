/*
 * Exposes read-only server settings: a host, a signature key and a debug flag.
 */
namespace RALSARIO.Core.Server
{
    public interface IServerConfig
    {
        string Host { get; }
        string SignatureKey { get; }
        bool IsDebugEnabled { get; }
    }
}
