/*
 * Three enums, each with one member, for exchange, request and scratch-card permission results.
 */
namespace Bralefen.User.Finance
{
    public enum ExchangeRequestResultType
    {
        SUCCESS,
    }

    public enum RequestResultType
    {
        NULL,
    }

    public enum ScratchCardPermissionType
    {
        CLAIM_OK,
    }
}
