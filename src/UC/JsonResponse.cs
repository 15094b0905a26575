/*
 * Typed shape of a user-center reply: a request id, a state with code and message, and a data
 * block with accountId, creator and nickName. These are the same keys that SDKCallback.ValidPPUser
 * reads by name.
 */
using System;

namespace UC
{
    public class JsonResponse
    {
        public long id { get; set; }

        public State state { get; set; }
        public VerifySessionResponseData data { get; set; }

        public class State
        {
            /// <summary>
            /// ValidPPUser treats code 1 as success and reports any other value as a failure.
            /// </summary>
            public int code { get; set; }
            public String msg { get; set; }
        }

        public class VerifySessionResponseData
        {
            /// <summary>
            /// 账号ID
            /// </summary>
            public String accountId { get; set; }
            /// <summary>
            /// 创建人
            /// </summary>
            public String creator { get; set; }
            /// <summary>
            /// 昵称
            /// </summary>
            public String nickName { get; set; }
        }
    }
}
