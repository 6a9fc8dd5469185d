/*
 * Plays every sound in the scene in response to EventManager events, so no other script touches
 * the audio sources directly. Awake loads each clip once from Resources and finds the AudioSources
 * on three scene objects: five effect channels, a note source and a music source. It then
 * subscribes the four handlers. Effects and notes are gated by the model's hasSound flag and music
 * by hasMusic, each checked on every request, so a settings change applies to the next sound.
 * Stopping music ignores both flags.
 */
using System;
using UnityEngine;

namespace Global {
    public class SoundScript:MonoBehaviour {

        /// <summary>
        /// Effects that other scripts request through PLAY_SOUND_EFFECT; getClip maps each of the
        /// 25 members to its own clip field, and no two members share a field.
        /// </summary>
        public enum SoundEffect {
            levelComplete,
            salvage,
            undo,
            menu,
            slide,
            levelStart,
            slotStart,
            reelStop,
            slotWin,
            slotLose,
            cardSwoosh,
            objectiveMet,
            dailyReward,
            payoutLevelUp,
            startUp,
            reveal,
            plagueMove,
            fireMove,
            targetMove,
            pop,
            undoPulse,
            boostUpgrade,
            sellSpell,
            treasureSpin,
            thud
        }

        /// <summary>
        /// Fetched in Awake, before the handlers are subscribed, so an event raised in another
        /// script's Awake or Start already finds the model.
        /// </summary>
        private Model _globalModel;
        /// <summary>
        /// Five interchangeable effect channels filled from the children of SoundEffectPlayer;
        /// getFreeSoundPlayer chooses among them, so at most five effects sound at once.
        /// </summary>
        private AudioSource _soundPlayerA;
        private AudioSource _soundPlayerB;
        private AudioSource _soundPlayerC;
        private AudioSource _soundPlayerD;
        private AudioSource _soundPlayerE;
        /// <summary>
        /// Notes and music have their own sources, so effects never cut them off and they are never
        /// picked as a free effect channel.
        /// </summary>
        private AudioSource _notePlayer;
        private AudioSource _musicPlayer;

        private AudioClip _cardClip;
        private AudioClip _completeClip;
        private AudioClip _slotStartClip;
        private AudioClip _reelStopClip;
        private AudioClip _slotWinClip;
        private AudioClip _slotLoseClip;
        private AudioClip _objectiveMetClip;
        private AudioClip _balloonPopClip;
        private AudioClip _undoPulseClip;
        private AudioClip _magical02Clip;
        private AudioClip _levelStartClip;
        private AudioClip _slideClip;
        private AudioClip _menuClip;
        private AudioClip _undoClip;
        private AudioClip _salvageClip;
        private AudioClip _targetMoveClip;
        private AudioClip _fireMoveClip;
        private AudioClip _plagueMoveClip;
        private AudioClip _revealClip;
        private AudioClip _startUpClip;
        private AudioClip _cuteClip;
        private AudioClip _dailyRewardClip;
        private AudioClip _sellClip;
        private AudioClip _treasureSpinClip;
        private AudioClip _thudClip;
        /// <summary>
        /// Combo-note clips; only indices 0 to 4 are loaded, from files 1 to 5, and the other six
        /// slots stay null.
        /// </summary>
        private AudioClip[] _notes;

        /// <summary>
        /// Loads every clip up front, so playing an effect later is only a field lookup. A path
        /// that loads nothing leaves its field null; getClip then returns null and that effect
        /// plays nothing.
        /// </summary>
        void Awake() {
            _cardClip = Resources.Load("global prefabs/sounds/DM-CGS-20") as AudioClip;
            _completeClip = Resources.Load ("global prefabs/new sounds/complete") as AudioClip;
            _slotStartClip = Resources.Load ("global prefabs/sounds/DM-CGS-47") as AudioClip;
            _reelStopClip = Resources.Load ("global prefabs/new sounds/thunk") as AudioClip;
            _slotWinClip = Resources.Load ("global prefabs/new sounds/slotwin2") as AudioClip;
            _slotLoseClip = Resources.Load ("global prefabs/new sounds/slotlose") as AudioClip;
            _objectiveMetClip = Resources.Load ("global prefabs/new sounds/objective") as AudioClip;
            _balloonPopClip = Resources.Load ("global prefabs/new sounds/pop") as AudioClip;
            _undoPulseClip = Resources.Load ("global prefabs/sounds/DM-CGS-24") as AudioClip;
            _magical02Clip = Resources.Load ("global prefabs/sounds/Magical02") as AudioClip;
            _levelStartClip = Resources.Load ("global prefabs/new sounds/start") as AudioClip;
            _slideClip = Resources.Load ("global prefabs/new sounds/whoosh") as AudioClip;
            _menuClip = Resources.Load ("global prefabs/new sounds/sweet1") as AudioClip;
            _undoClip = Resources.Load ("global prefabs/new sounds/undo") as AudioClip;
            _salvageClip = Resources.Load ("global prefabs/new sounds/salvage") as AudioClip;
            _targetMoveClip = Resources.Load ("global prefabs/new sounds/targetmove") as AudioClip;
            _fireMoveClip = Resources.Load ("global prefabs/new sounds/firemove") as AudioClip;
            _plagueMoveClip = Resources.Load ("global prefabs/new sounds/plaguemove") as AudioClip;
            _revealClip = Resources.Load ("global prefabs/new sounds/sonar") as AudioClip;
            _startUpClip = Resources.Load ("global prefabs/new sounds/startup") as AudioClip;
            _cuteClip = Resources.Load ("global prefabs/new sounds/cute") as AudioClip;
            _dailyRewardClip = Resources.Load ("global prefabs/new sounds/chime") as AudioClip;
            _sellClip = Resources.Load ("global prefabs/sounds/DM-CGS-19") as AudioClip;
            _treasureSpinClip = Resources.Load ("global prefabs/new sounds/collected_coin") as AudioClip;
            _thudClip = Resources.Load ("global prefabs/new sounds/thud") as AudioClip;

            _notes = new AudioClip[11];
            // The loop runs i = 1 to 5 and stores at i-1, so file 1 lands at index 0 and file 5 at
            // index 4.
            for (int i = 1; i <= 5; i++) {
                _notes[i-1] = Resources.Load ("global prefabs/new notes/"+i) as AudioClip;
            }

            // Needs at least five AudioSource components under SoundEffectPlayer, taken in
            // hierarchy order, so sfx[0] becomes player A. With fewer, the indexing throws and
            // Awake stops before any handler is subscribed.
            AudioSource[] sfx = GameObject.Find("SoundEffectPlayer").GetComponentsInChildren<AudioSource>();
            _soundPlayerA = sfx[0];
            _soundPlayerB = sfx[1];
            _soundPlayerC = sfx[2];
            _soundPlayerD = sfx[3];
            _soundPlayerE = sfx[4];
            _notePlayer = GameObject.Find("SoundNotePlayer").GetComponentInChildren<AudioSource>();
            _musicPlayer = GameObject.Find("SoundMusicPlayer").GetComponentInChildren<AudioSource>();
            _globalModel = Model.getInstance();

            // Subscriptions come last, so no handler can run before the players, clips and model
            // are assigned.
            EventManager.getInstance ().startListening (GlobalEvent.PLAY_SOUND_NOTE, playSoundNote);
            EventManager.getInstance ().startListening (GlobalEvent.PLAY_SOUND_EFFECT, playSoundEffect);
            EventManager.getInstance ().startListening (GlobalEvent.PLAY_SOUND_MUSIC, playSoundMusic);
            EventManager.getInstance ().startListening (GlobalEvent.STOP_SOUND_ALL_MUSIC, stopSoundAllMusic);
        }

        /// <summary>
        /// data must be a boxed int note index. The Main controller passes its combo counter, which
        /// it wraps at 5, so indices 0 to 4 play files 1 to 5. The single note source is restarted
        /// each time, so a new note cuts off the one still sounding.
        /// </summary>
        private void playSoundNote (System.Object data, System.Object data2)
        {
            if (_globalModel.hasSound == 1) {
                int note = (int) data;
                _notePlayer.clip = _notes[note];
                _notePlayer.Play ();
            }
        }

        /// <summary>
        /// Silent unless hasSound is exactly 1. When all five effect sources are busy, the request
        /// is dropped, not queued. data must be a boxed SoundEffect.
        /// </summary>
        private void playSoundEffect (System.Object data, System.Object data2)
        {
            if (_globalModel.hasSound == 1) {
                AudioSource freeSoundPlayer = getFreeSoundPlayer ();
                if (freeSoundPlayer != null) {
                    SoundEffect soundEffect = (SoundEffect)data;
                    AudioClip clip = getClip (soundEffect);
                    if (clip != null) {
                        freeSoundPlayer.clip = clip;
                        freeSoundPlayer.Play ();
                    }
                }
            }
        }

        /// <summary>
        /// data is a file name under global prefabs/music, loaded on every request. The track
        /// already playing keeps running without a restart. A different track, or any track while
        /// stopped, replaces the clip and starts from the beginning. A name that loads nothing
        /// leaves the current music as it is.
        /// </summary>
        private void playSoundMusic (System.Object data, System.Object data2)
        {
            if (_globalModel.hasMusic == 1) {
                string soundName = (string)data;

                AudioClip clip = Resources.Load ("global prefabs/music/" + soundName) as AudioClip;
                if (clip != null) {
                    if (!_musicPlayer.isPlaying || clip != _musicPlayer.clip) {
                        _musicPlayer.clip = clip;
                        _musicPlayer.Play ();
                    }
                }
            }
        }

        /// <summary>
        /// Stops music whatever hasMusic is set to.
        /// </summary>
        private void stopSoundAllMusic (System.Object data, System.Object data2)
        {
            _musicPlayer.Stop ();
        }

        /// <summary>
        /// Checks the sources in the fixed order A to E and returns the first idle one, so A is
        /// reused most often and null comes back only when all five are playing. Example: A and B
        /// playing, C idle, gives C.
        /// </summary>
        private AudioSource getFreeSoundPlayer ()
        {
            AudioSource player = null;

            if (!_soundPlayerA.isPlaying) {
                player = _soundPlayerA;
            } else if (!_soundPlayerB.isPlaying) {
                player = _soundPlayerB;
            } else if (!_soundPlayerC.isPlaying) {
                player = _soundPlayerC;
            }else if (!_soundPlayerD.isPlaying) {
                player = _soundPlayerD;
            }else if (!_soundPlayerE.isPlaying) {
                player = _soundPlayerE;
            }

            return player;
        }

        /// <summary>
        /// Maps an effect to its loaded clip. An effect without a case here falls through and
        /// returns null, which the caller treats as silent.
        /// </summary>
        private AudioClip getClip (SoundEffect soundEffect)
        {
            AudioClip clip = null;

            switch (soundEffect) {

            case (SoundEffect.levelComplete):
                clip = _completeClip;
                break;
            case (SoundEffect.slotStart):
                clip = _slotStartClip;
                break;
            case (SoundEffect.reelStop):
                clip = _reelStopClip;
                break;
            case (SoundEffect.slotWin):
                clip = _slotWinClip;
                break;
            case (SoundEffect.slotLose):
                clip = _slotLoseClip;
                break;
            case (SoundEffect.cardSwoosh):
                clip = _cardClip;
                break;
            case (SoundEffect.objectiveMet):
                clip = _objectiveMetClip;
                break;
            case (SoundEffect.pop):
                clip = _balloonPopClip;
                break;
            case (SoundEffect.undoPulse):
                clip = _undoPulseClip;
                break;
            case (SoundEffect.boostUpgrade):
                clip = _magical02Clip;
                break;
            case (SoundEffect.levelStart):
                clip = _levelStartClip;
                break;
            case (SoundEffect.slide):
                clip = _slideClip;
                break;
            case (SoundEffect.menu):
                clip = _menuClip;
                break;
            case (SoundEffect.undo):
                clip = _undoClip;
                break;
            case (SoundEffect.salvage):
                clip = _salvageClip;
                break;
            case (SoundEffect.targetMove):
                clip = _targetMoveClip;
                break;
            case (SoundEffect.fireMove):
                clip = _fireMoveClip;
                break;
            case (SoundEffect.plagueMove):
                clip = _plagueMoveClip;
                break;
            case (SoundEffect.reveal):
                clip = _revealClip;
                break;
            case (SoundEffect.startUp):
                clip = _startUpClip;
                break;
            case (SoundEffect.payoutLevelUp):
                clip = _cuteClip;
                break;
            case (SoundEffect.dailyReward):
                clip = _dailyRewardClip;
                break;
            case (SoundEffect.sellSpell):
                clip = _sellClip;
                break;
            case (SoundEffect.treasureSpin):
                clip = _treasureSpinClip;
                break;
            case (SoundEffect.thud):
                clip = _thudClip;
                break;
            }

            return clip;
        }
    }
}
