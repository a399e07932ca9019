/*
 * Builds numeric error codes by formatting three parts into a digit string and parsing it. The
 * parts are a leading 1 for server responses or 2 for client events, then the action or event
 * value cast to byte in decimal, then a result or sub code padded to at least three digits. Any
 * string that int.TryParse rejects becomes 0.
 */
using MideRel.ServerComms.GameServerComms;

namespace BoardKings.Game.Communication.Server
{
    public static class ErrorCodeUtils
    {
        private const string ERROR_CODE_FORMAT = "{0}{1}{2:D3}";
        private const string SERVER_ERROR_PREFIX = "1";
        private const string CLIENT_ERROR_PREFIX = "2";
        private const short RESULT_NOT_AVAILABLE = 0;

        /// <summary>
        /// Example: an endpoint mapped to action 5 with response result 12 formats as "15012" and
        /// returns 15012. A null response or null ResponseData uses result 0, which gives "15000".
        /// </summary>
        public static int GetServerResponseErrorCode<T>( string endpoint, Response<T> response )
            where T : BaseServerResponse
        {
            // Generate an error code
            var serverActionType = ClientEndpointCodes.Map[endpoint];
            var serverResponseType = GetLogicalResponseType( response );
            var errorCodeString = GetServerResponseErrorCode( ERROR_CODE_FORMAT, serverActionType, serverResponseType );
            return ParseErrorIntFromString( errorCodeString );
        }

        /// <summary>
        /// Example: event 7 with sub code 3 gives "27003". A negative sub code formats as "-003",
        /// so "27-003" fails to parse and 0 is returned. A sub code long enough to push the number
        /// past int range also yields 0.
        /// </summary>
        public static int GetClientErrorCode( ClientReportableEventType clientReportableEvent, int subErrorCode = 0 )
        {
            var errorCodeString = string.Format( ERROR_CODE_FORMAT, CLIENT_ERROR_PREFIX, ( byte )clientReportableEvent, subErrorCode );
            return ParseErrorIntFromString( errorCodeString );
        }

        private static int ParseErrorIntFromString( string errorCodeString )
        {
            int errorCode;
            if( !int.TryParse( errorCodeString, out errorCode ) )
            {
                return 0;
            }

            return errorCode;
        }

        private static string GetServerResponseErrorCode( string codeFormat, ServerActionType serverActionType, ServerResponseStatusType? serverResponseType )
        {
            var logicalResponseType = ( short )( serverResponseType.HasValue ? serverResponseType.Value : RESULT_NOT_AVAILABLE );
            return string.Format( codeFormat, SERVER_ERROR_PREFIX, ( byte )serverActionType, logicalResponseType );
        }

        private static ServerResponseStatusType? GetLogicalResponseType<T>( Response<T> response )
            where T : BaseServerResponse
        {
            var responseStatus = default( ServerResponseStatusType? );

            // NOTE: Assigning value by IF due to the ?: operator not working
            if( response != null && response.ResponseData != null)
            {
                responseStatus = response.ResponseData.Result;
            }

            return responseStatus;
        }
    }
}
