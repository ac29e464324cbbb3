using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.Equipments.Camera4K2K;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 002 EncoderLogOnCgiSender: テストが起動するスタンドインのカメラに LogOn する
    /// </summary>
    public class EncoderLogOnCgiSenderTests : IDisposable
    {
        /// <summary>
        /// These are passed to SendCgi as its format argument, and they are the only three formats
        /// the tests use.
        /// </summary>
        private const int JPEG = 1;
        private const int H264 = 3;
        private const int H265 = 5;

        private readonly List<StandInCamera.StandInCamera> _cameras = new List<StandInCamera.StandInCamera>();
        /// <summary>
        /// This holds the last EncoderChInfo handed to SendCgi. It is replaced on each LogOn call
        /// and read afterwards to see which stream type SendCgi settled on.
        /// </summary>
        private EncoderChInfo _encoderInfo;

        public void Dispose()
        {
            _cameras.ForEach(c => c.Stop());
        }

        [Fact]
        public void JpegLogOnGetsUidAndResolutionForTheLayout()
        {
            LogOnInfo info = LogOn(Camera("normal", "jpeg"), JPEG, 4, 1, 0);

            Assert.Equal(LogOnResult.Ok, info.Result);
            Assert.Matches("^[0-9a-f]{32}$", info.Uid);
            Assert.Equal(640, info.Resolution);
        }

        [Fact]
        public void H264LogOnFallsBackToTheStreamTheCameraSends()
        {
            LogOnInfo info = LogOn(Camera("normal", "h264"), H264, 9, 1, 0);

            Assert.Equal(LogOnResult.Ok, info.Result);
            // The camera sends only h264, while the request orders stream type 0 with base 1.
            // StreamType is expected to be rewritten to 1, with no resolution (-1).
            Assert.Equal(1, _encoderInfo.StreamType);
            Assert.Equal(-1, info.Resolution);
        }

        [Fact]
        public void H265LogOnTriesTheOrderedStreamFirstOnRetry()
        {
            // This is a retry with ordered stream type 3 while the camera sends both h265 and
            // h265_3, and StreamType 3 is expected to come back.
            LogOnInfo info = LogOn(Camera("normal", "h265", "h265_3"), H265, 9, 2, 3, retry: EncoderLogOnCgiSender.RetryState.DuringRetry);

            Assert.Equal(LogOnResult.Ok, info.Result);
            Assert.Equal(3, _encoderInfo.StreamType);
        }

        [Fact]
        public void FixedActiveXStreamIsTheOnlyOneAsked()
        {
            // With activex 2, a camera that sends only h264 is expected to give
            // StreamTypeMismatchError with StreamType left at 2, so no other stream is asked for.
            LogOnInfo info = LogOn(Camera("normal", "h264"), H264, 9, 1, 0, activex: 2);

            Assert.Equal(LogOnResult.StreamTypeMismatchError, info.Result);
            Assert.Equal(2, _encoderInfo.StreamType);
        }

        [Fact]
        public void CropOutsideFourStreamModeIsRefused()
        {
            // A crop camera with fourStreamMode 0 and a normal camera with fourStreamMode 1 are
            // both expected to be refused.
            Assert.Equal(LogOnResult.FourStreamModeError, LogOn(Camera("crop", "jpeg"), JPEG, 1, 1, 0).Result);
            Assert.Equal(LogOnResult.FourStreamModeError, LogOn(Camera("normal", "jpeg"), JPEG, 1, 1, 0, fourStreamMode: 1).Result);
        }

        [Fact]
        public void UnhandledScreenCountOrStreamThrows()
        {
            int port = Camera("normal", "h264");
            // Screen count 8 and activex 7 are each expected to throw, with these exact messages.
            Assert.Equal("screenNumber", Assert.Throws<ArgumentException>(() => LogOn(port, H264, 8, 1, 0)).Message);
            Assert.Equal("h264 activexStreamType", Assert.Throws<ArgumentException>(() => LogOn(port, H264, 9, 1, 0, activex: 7)).Message);
        }

        [Fact]
        public void NoCameraGivesTimeout()
        {
            // Nothing listens on a fresh free port, so the connection fails and Timeout is
            // expected.
            Assert.Equal(LogOnResult.Timeout, LogOn(FreePort(), JPEG, 1, 1, 0).Result);
        }

        [Fact]
        public void WrongPasswordGivesNG()
        {
            Assert.Equal(LogOnResult.NG, LogOn(Camera("normal", "jpeg"), JPEG, 1, 1, 0, password: "wrong").Result);
        }

        /// <summary>
        /// スタンドインのカメラを起動し、そのポートを返す
        /// </summary>
        private int Camera(string captureMode, params string[] streams)
        {
            int port = FreePort();
            StandInCamera.StandInCamera camera = new StandInCamera.StandInCamera(port, "admin", "secret", captureMode, streams);
            camera.Start();
            _cameras.Add(camera);
            return port;
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick an unused loopback port. The listener is stopped at once so
            // that the camera can take the port, or, in NoCameraGivesTimeout, nobody does.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private LogOnInfo LogOn(int port, int format, int screens, int baseStreamType, int streamType, int activex = 0, int fourStreamMode = 0,
            string password = "secret", EncoderLogOnCgiSender.RetryState retry = EncoderLogOnCgiSender.RetryState.NotRetry)
        {
            // SendCgi takes the password as a SecureString, so it is built one character at a
            // time.
            SecureString secure = new SecureString();
            foreach (char c in password)
            {
                secure.AppendChar(c);
            }
            // StreamType starts as the ordered stream type, and the tests read back what SendCgi
            // writes over it.
            _encoderInfo = new EncoderChInfo { BaseStreamType = baseStreamType, StreamType = streamType };
            return EncoderLogOnCgiSender.SendCgi(retry, "127.0.0.1", port, "admin", secure, format, ResolutionType.r320_480_2CH, streamType, 1, string.Empty, 0, false,
                fourStreamMode, screens, string.Empty, string.Empty, _encoderInfo, AreaLayoutType.Free, false, AreaQuoridorType.Half, HttpConnection.AuthenticationType.Basic, activex);
        }
    }
}
