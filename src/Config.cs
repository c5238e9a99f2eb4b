/*
 * Holds the contact constants and version string shown to users; Endpoint returns the YP_API
 * environment variable when it is set and otherwise the Api constant.
 */
using System;

namespace ObvoTec
{
    // 채널 정보 — 배포 전 이 값들만 바꾸면 됩니다.
    static class Config
    {
        public const string Site = "https://usedpc-shop.example/";
        public const string Kakao = "https://open.kakao.com/o/example";
        public const string Phone = "010-0000-0000";
        public const string Version = "1.5";
        public const string Api = "https://api.usedpc-shop.example/spec";
        public static string Endpoint
        {
            get { return Environment.GetEnvironmentVariable("YP_API") ?? Api; }
        }
    }
}
