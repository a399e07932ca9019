/*
 * A Strange IoC command that changes the background music based on an injected MusicType. Each
 * known type maps to a fixed track name passed to the music manager. None fades the music out over
 * 2 seconds instead. Any other value is logged at Exception level and nothing is played. The
 * logger is created in the PostConstruct step, which Execute depends on.
 */
using MideRel.Logs;
using BoardKings.Audio.Music;
using BoardKings.Logs;
using strange.extensions.command.impl;

namespace BoardKings.Music.Commands
{
    public class ChangeMusicCommand : Command
    {
        private const string LOGGER_PREFIX = "ChangeMusicCommand";
        
        [Inject]
        public MusicType MusicType { get; private set; }

        [Inject]
        public IMusicManager MusicManager { get; private set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; set; }

        private IJellyLogger _logger;
        
        /// <summary>
        /// Runs after injection, so BKLoggingService is already set when the logger is fetched
        /// here.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            _logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
        }

        public override void Execute()
        {
            switch (MusicType) {
                case MusicType.Local:
                    MusicManager.Play("BoardMusic");
                    break;

                case MusicType.Mingle:
                    MusicManager.Play("MingleBoardMusic");
                    break;

                case MusicType.Gatcha:
                    MusicManager.Play("GatchaMachineMusic");
                    break;

                case MusicType.None:
                    MusicManager.FadeOutAndStop(2f);
                    _logger.Log("Stopping music");
                    // Returns early so the generic "Changing music" log below is skipped, both for
                    // stopping and for an unknown type.
                    return;

                default: 
                    _logger.Log("Failed changing music, Unknown music type: " + MusicType, LogLevelType.Exception);
                    return;
            }

            _logger.Log("Changing music to " + MusicType);
        }
    }
}
