/*
 * Central audio service that owns both the XACT engine, which plays streamed music and authored
 * cues, and pools of XNA SoundEffectInstances for short effects that must overlap or shift pitch.
 * LoadContent must run before any other member, because every cue, category and instance field
 * stays null until it does. Music cues are kept in fields so later Pause, Resume and Stop calls
 * reach the same cue, while one-shot effects are either fired from the sound bank or played from
 * rotating instance pools. Volume settings are applied to both systems, and per-combo pitch
 * counters are raised by Inc methods and cleared by Reset methods. Update must be called every
 * frame to keep the XACT engine running.
 */
namespace FannyGranny
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.GamerServices;
    using System.Collections.Generic;

    // Plays all game sounds
    public class SoundManager
    {
        /// <summary>
        /// Each pooled array below holds this many instances, and plays rotate through them, so the
        /// 11th play of a sound reuses slot 0 again.
        /// </summary>
        private const int SIZE_SOUND_BUF = 10; //10 - how many instances of short SoundEffectInstances do we want to have so that we can overlap the sounds

        // xna sound
        private AudioEngine audioEngine;
        private WaveBank waveBank;
        private SoundBank soundBank;

        // cues
        private Cue menuCue, gameplayCue, gameplayCue2, ufoBonusCue, invaderBonusCue, nextLevelCue;
        /// <summary>
        /// First in, first out: StopPowerupBallSound always stops the oldest ball sound that is
        /// still queued.
        /// </summary>
        private Queue<Cue> powerupBallCueQueue = new Queue<Cue>(20); //max of 20 queued sounds - why would we have more than 20 ball powerup at a time?
        private Cue ufoCue;
        private Cue motorCue;
        private AudioCategory musicCategory;
        private AudioCategory sfxCategory;
        /// <summary>
        /// Set only by StartPlayerMotorSound and cleared only by StopPlayerMotorSound; it keeps
        /// motorCue from being used before it exists and keeps a second motor cue from being
        /// started.
        /// </summary>
        private bool isMotorPlaying = false;
        /// <summary>
        /// Step counters: the two collect-bonus counters go up to 4 and are passed as XACT cue
        /// variables, while the others are scaled into SoundEffectInstance.Pitch.
        /// </summary>
        private float collectBonusPitch = 0;
        private float scorePickupPitch = 0;
        private float boostCollectBonusPitch = 0;
        private float boostPickupPitch = 0;
        private float cleanPassPitch = 0;

        // Sound Instances
        SoundEffectInstance siCleanPass, siJump, siYeah, siYeah2;

        /// <summary>
        /// Each array is indexed by the matching ci counter modulo SIZE_SOUND_BUF, which rotates
        /// plays across the pool.
        /// </summary>
        SoundEffectInstance[] arrSiScorePickup = new SoundEffectInstance[SIZE_SOUND_BUF];
        SoundEffectInstance[] arrSiBoostPickup = new SoundEffectInstance[SIZE_SOUND_BUF];
        SoundEffectInstance[] arrSiSkid = new SoundEffectInstance[SIZE_SOUND_BUF];
        SoundEffectInstance[] arrSiCrash = new SoundEffectInstance[SIZE_SOUND_BUF];
        SoundEffectInstance[] arrSiLand = new SoundEffectInstance[SIZE_SOUND_BUF];

        //counters for each of the sounds
        int ciScorePickup, ciBoostPickup, ciSkid, ciCrash, ciLand;

        private Game1 theGame;

        public SoundManager(Game1 theGame)
        {
            this.theGame = theGame;
        }

        /// <summary>
        /// The wave bank and sound bank are built from the engine, so the engine has to be created
        /// first.
        /// </summary>
        public virtual void LoadContent()
        {
            audioEngine = new AudioEngine("Content\\Audio\\GameAudio.xgs");
            waveBank = new WaveBank(audioEngine, "Content\\Audio\\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, "Content\\Audio\\Sound Bank.xsb");

            // The category names have to match the categories in the loaded XACT project, because
            // SetVolume works only through these two objects.
            sfxCategory = audioEngine.GetCategory("SoundFX");
            musicCategory = audioEngine.GetCategory("Music");

            SoundEffect tempSe;

            // All instances in a pool come from one loaded SoundEffect, and each keeps its own
            // Volume and Pitch, which is why the setters loop over every slot.
            tempSe = theGame.Content.Load<SoundEffect>("Audio\\score_pickup");
            for (int i = 0; i < SIZE_SOUND_BUF; i++)
            {
                arrSiScorePickup[i] = tempSe.CreateInstance();
            }

            tempSe = theGame.Content.Load<SoundEffect>("Audio\\boost_pickup");
            for (int i = 0; i < SIZE_SOUND_BUF; i++)
            {
                arrSiBoostPickup[i] = tempSe.CreateInstance();
            }

            tempSe = theGame.Content.Load<SoundEffect>("Audio\\skid");
            for (int i = 0; i < SIZE_SOUND_BUF; i++)
            {
                arrSiSkid[i] = tempSe.CreateInstance();
            }

            tempSe = theGame.Content.Load<SoundEffect>("Audio\\crash");
            for (int i = 0; i < SIZE_SOUND_BUF; i++)
            {
                arrSiCrash[i] = tempSe.CreateInstance();
            }

            tempSe = theGame.Content.Load<SoundEffect>("Audio\\bigthump");
            for (int i = 0; i < SIZE_SOUND_BUF; i++)
            {
                arrSiLand[i] = tempSe.CreateInstance();
            }

            // These effects have only one instance each, so they cannot overlap themselves.
            tempSe = theGame.Content.Load<SoundEffect>("Audio\\cleanpass");
            siCleanPass = tempSe.CreateInstance();

            tempSe = theGame.Content.Load<SoundEffect>("Audio\\boing");
            siJump = tempSe.CreateInstance();

            tempSe = theGame.Content.Load<SoundEffect>("Audio\\yeah");
            siYeah = tempSe.CreateInstance();

            tempSe = theGame.Content.Load<SoundEffect>("Audio\\yeehoo");
            siYeah2 = tempSe.CreateInstance();
        }

        #region sound volume

        private void SetVolume(AudioCategory cat, int percent) //value from 0 to 100 percent
        {
            // For example, 50 percent gives 2 * 0.5 = 1.0, the authored level, and 100 percent
            // gives 2.0.
            float vol = 2 * ((float)percent / 100); //convert to float that represents a volume multiplier of 0 to 2 (XNA gives more potential volume so 2 means double as loud as the sfx were authored to be)
            cat.SetVolume(vol);
        }

        public void SetMusicVolume(int percent) //value from 0 to 100 percent
        {
            SetVolume(musicCategory, percent);
        }

        /// <summary>
        /// SoundEffectInstance volume is used directly in the range 0 to 1, so 50 percent gives 0.5
        /// here while the XACT category gets 1.0 for the same setting.
        /// </summary>
        private void SetScorePickupVolume(int percent)
        {
            for (int i = 0; i < SIZE_SOUND_BUF; i++)
                arrSiScorePickup[i].Volume = (float)percent / 100;

        }

        private void SetBoostPickupVolume(int percent)
        {
            for (int i = 0; i < SIZE_SOUND_BUF; i++)
                arrSiBoostPickup[i].Volume = (float)percent / 100;

        }

        private void SetSkidVolume(int percent)
        {
            for (int i = 0; i < SIZE_SOUND_BUF; i++)
                arrSiSkid[i].Volume = (float)percent / 100;
        }

        private void SetCommonVolume(int percent)
        {
            siCleanPass.Volume = (float)percent / 100;
            siJump.Volume = (float)percent / 100;
            siYeah.Volume = (float)percent / 100;
            siYeah2.Volume = (float)percent / 100;

            for (int i = 0; i < SIZE_SOUND_BUF; i++)
            {
                arrSiLand[i].Volume = (float)percent / 100;
                arrSiCrash[i].Volume = (float)percent / 100;
            }
        }

        /// <summary>
        /// One percentage drives the XACT SoundFX category and every pooled and single instance, so
        /// cue-based and instance-based effects follow the same slider.
        /// </summary>
        public void SetSFXVolume(int percent) //value from 0 to 100 percent
        {
            SetVolume(sfxCategory, percent);
            SetScorePickupVolume(percent);
            SetBoostPickupVolume(percent);
            SetSkidVolume(percent);
            SetCommonVolume(percent);
        }
        #endregion sound volume



        /// <summary>
        /// The sound bank plays the cue and no handle is kept, so sounds started this way can't be
        /// paused or stopped through this class.
        /// </summary>
        private void PlayCue(string strCue) //play a cue as authored
        {

            soundBank.PlayCue(strCue);

        }

        /// <summary>
        /// Used for cues fetched with GetCue and kept so they can be stopped or changed later; in
        /// XACT a fetched cue can only be played once, so callers fetch a new one each time.
        /// </summary>
        private void PlayCue(Cue cue)
        {

            cue.Play();
        }

        /// <summary>
        /// StartUfoBonusMusic must have run first, because ufoBonusCue is null until then.
        /// </summary>
        public void SetUfoBonusMusicSpeedNormal()
        {
            //-  0 = normal speed
            //-  1 = double speed
            //- 2+ = shift +1 semitone pitch up only
            ufoBonusCue.SetVariable("MusicSpeed", 0f);
        }

        public void SetUfoBonusMusicSpeedFast()
        {
            //by feel, it seems they didn't smoothly scale the pitch but used steps of 40.
            ufoBonusCue.SetVariable("MusicSpeed", 40f);
        }

        public void SetInvaderBonusMusicSpeedNormal()
        {
            invaderBonusCue.SetVariable("MusicSpeed", 0f);
        }

        public void SetInvaderBonusMusicSpeedFast()
        {
            //by feel, it seems they didn't smoothly scale the pitch but used steps of 40.
            invaderBonusCue.SetVariable("MusicSpeed", 40f);
        }

        public void SetGameplayMusicSpeedNormal()
        {
            //25 starting speed
            //100 max speed
            gameplayCue.SetVariable("MusicSpeed", 25f);
        }

        public void SetGameplayMusicSpeedFast()
        {
            gameplayCue.SetVariable("MusicSpeed", 100f);
        }

        public void StopGameplayMusicAsAuthored()
        {
            StopSound(gameplayCue);
        }

        /// <summary>
        /// Unlike StopSound, this cuts the music off without its authored release, and it does
        /// nothing before any gameplay music has started.
        /// </summary>
        public void StopGameplayMusicImmediate()
        {
            if (gameplayCue == null) { return; }

            if (gameplayCue.IsPlaying == true)
            {
                gameplayCue.Stop(AudioStopOptions.Immediate); //AudioStopOptions.Immediate/AsAuthored
            }
        }

        public void PauseGameplayMusic()
        {
            PauseSound(gameplayCue);
        }

        /// <summary>
        /// The settings preview plays through gameplayCue, so it is stopped with the gameplay stop
        /// method.
        /// </summary>
        public void StartMusicVolumeMusic()
        {
            StartGameplayMusicForScenery(RoadSceneryGenerator.eSceneryTypes.grassy);
        }

        public void StopMusicVolumeMusic()
        {
            StopGameplayMusicImmediate();
        }

        public void PlaySFXVolumeSound()
        {
            PlayYeahSound();
        }

        /// <summary>
        /// Every call replaces gameplayCue with a new cue, and later gameplay Pause, Resume, Stop
        /// and speed calls act only on the newest one.
        /// </summary>
        public void StartGameplayMusicForScenery(RoadSceneryGenerator.eSceneryTypes sceneryType)
        {
            string musicCueName = "";

            switch (sceneryType)
            {
                case RoadSceneryGenerator.eSceneryTypes.beach:
                    musicCueName = "getonup";
                    break;
                case RoadSceneryGenerator.eSceneryTypes.desert:
                    musicCueName = "easternwinds";
                    break;
                case RoadSceneryGenerator.eSceneryTypes.grassy:
                    musicCueName = "8bittrance";
                    break;
                case RoadSceneryGenerator.eSceneryTypes.spooky:
                    musicCueName = "sharksinyourpool";
                    break;
                case RoadSceneryGenerator.eSceneryTypes.winter:
                    musicCueName = "festivejoy";
                    break;
            }

            gameplayCue = soundBank.GetCue(musicCueName);
            gameplayCue.Play();
        }

        public void StartGameplayMusic()
        {
        }

        public void StartMenuMusic()
        {
            menuCue = soundBank.GetCue("danceloop");
            menuCue.Play();
        }

        public void StartNextLevelMusic()
        {
            
            nextLevelCue = soundBank.GetCue("nextlevel");
            nextLevelCue.Play();
        }

        /// <summary>
        /// The speed variable is reset before Play so that the track always starts at normal speed,
        /// even if the last run ended fast.
        /// </summary>
        public void StartUfoBonusMusic()
        {
            ufoBonusCue = soundBank.GetCue("ufobonus");
            SetUfoBonusMusicSpeedNormal();
            ufoBonusCue.Play();
        }

        public void StartInvaderBonusMusic()
        {
            invaderBonusCue = soundBank.GetCue("invaderbonus");
            SetInvaderBonusMusicSpeedNormal();
            invaderBonusCue.Play();
        }

        public void PauseMenuMusic()
        {
            PauseSound(menuCue);
        }

        public void PauseNextLevelMusic()
        {
            PauseSound(nextLevelCue);
        }

        public void PauseUfoBonusMusic()
        {
            PauseSound(ufoBonusCue);
        }

        public void PauseInvaderBonusMusic()
        {
            PauseSound(invaderBonusCue);
        }

        public void ResumeMenuMusic()
        {
            ResumeSound(menuCue);
        }

        public void ResumeGameplayMusic()
        {
            ResumeSound(gameplayCue);
        }

        public void ResumeNextLevelMusic()
        {
            ResumeSound(nextLevelCue);
        }

        public void ResumeUfoBonusMusic()
        {
            ResumeSound(ufoBonusCue);
        }

        public void ResumeInvaderBonusMusic()
        {
            ResumeSound(invaderBonusCue);
        }

        public void StopMenuMusic()
        {
            StopSound(menuCue);
        }

        public void StopNextLevelMusic()
        {
            StopSound(nextLevelCue);
        }

        public void StopUfoBonusMusic()
        {
            StopSound(ufoBonusCue);
        }

        public void StopInvaderBonusMusic()
        {
            StopSound(invaderBonusCue);
        }

        public void StartPowerupBallSound()
        {
            // A new cue is fetched for each call, so several ball sounds can play at once, and the
            // queue keeps their handles so they can be stopped.
            Cue powerupBallCue = soundBank.GetCue("powerupball");

            powerupBallCueQueue.Enqueue(powerupBallCue);
            PlayCue(powerupBallCue);
        }

        public void StopPowerupBallSound()
        {
            // Each stop must pair with an earlier start, because Queue.Dequeue throws
            // InvalidOperationException when the queue is empty.
            Cue powerupBallCue = powerupBallCueQueue.Dequeue();
            StopSound(powerupBallCue);
        }

        public void StartUfoSound()
        {
            ufoCue = soundBank.GetCue("ufo");
            PlayCue(ufoCue);
        }

        public void PauseUfoSound()
        {
            PauseSound(ufoCue);
        }

        public void ResumeUfoSound()
        {
            ResumeSound(ufoCue);
        }

        public void StopUfoSound()
        {
            StopSound(ufoCue);
        }

        /// <summary>
        /// AsAuthored lets the cue play its authored release; a null cue or a cue that is not
        /// playing is ignored, so a stop before any start, or a second stop, does nothing.
        /// </summary>
        protected void StopSound(Cue cue)
        {
            if (cue != null && cue.IsPlaying == true)
            {
                cue.Stop(AudioStopOptions.AsAuthored); //AudioStopOptions.Immediate/AsAuthored
            }
        }

        protected void PauseSound(Cue cue)
        {
            if (cue != null && cue.IsPlaying == true)
            {
                cue.Pause();
            }
        }

        /// <summary>
        /// Only a paused cue is resumed, so a cue that was stopped or has finished is not restarted
        /// here.
        /// </summary>
        protected void ResumeSound(Cue cue)
        {
            if (cue != null && cue.IsPaused == true)
            {
                cue.Resume();
            }
        }

        public void StartPlayerMotorSound()
        {
            if (!isMotorPlaying)
            {
                motorCue = soundBank.GetCue("electricmotor");
                PlayCue(motorCue);
                isMotorPlaying = true;
            }
        }

        public void SetMotorPitch(float pitch) //motor pitch is ok to use as a single copy since it is always playing while you play the game and is just moderated by pitch and is only playing once not constantly overlapping itself
        {
            if (!isMotorPlaying) { return; }

            // Values above 50 are ignored, and the motor keeps the pitch it was last given.
            if (pitch <= 50)
            {
                motorCue.SetVariable("MotorPitch", pitch);
            }
        }

        public void PausePlayerMotorSound()
        {
            PauseSound(motorCue);
        }

        public void ResumePlayerMotorSound()
        {
            ResumeSound(motorCue);
        }

        public void StopPlayerMotorSound()
        {
            if (isMotorPlaying)
            {
                StopSound(motorCue);
                isMotorPlaying = false;
            }
        }

        public void PlayCleanPassSound()
        {
            siCleanPass.Play();

        }

        public void ResetCleanPassPitch()
        {
            cleanPassPitch = 0;
            siCleanPass.Pitch = 0;
        }

        /// <summary>
        /// The counter is capped at 50 steps and mapped to Pitch as steps / 50, so step 25 gives
        /// 0.5 and step 50 gives 1.0, one octave up, which is the top of the Pitch range.
        /// </summary>
        public void IncCleanPassPitch()
        {
            if (cleanPassPitch < 50)
            {
                cleanPassPitch++;
                siCleanPass.Pitch = cleanPassPitch / 50;
            }
        }


        public void ResetBoostCollectBonusPitch()
        {
            boostCollectBonusPitch = 0;
        }

        /// <summary>
        /// The value is read only when PlayBoostCollectBonusSound fetches a new cue, so a cue that
        /// is already playing keeps its pitch.
        /// </summary>
        public void IncBoostCollectBonusPitch()
        {
            if (boostCollectBonusPitch < 4) { boostCollectBonusPitch++; }
        }

        public void PlayBoostCollectBonusSound()
        {
            Cue collectBonusCue = soundBank.GetCue("boost_collect_bonus");
            // The pitch is written before Play so that the new cue starts at the current step.
            collectBonusCue.SetVariable("BoostCollectBonusPitch", boostCollectBonusPitch);
            PlayCue(collectBonusCue);
        }

        public void ResetScorePickupPitch()
        {
            scorePickupPitch = 0;

            for (int i = 0; i < SIZE_SOUND_BUF; i++)
                arrSiScorePickup[i].Pitch = 0;
        }

        public void ResetBoostPickupPitch()
        {
            boostPickupPitch = 0;

            for (int i = 0; i < SIZE_SOUND_BUF; i++)
                arrSiBoostPickup[i].Pitch = 0;
        }


        /// <summary>
        /// The counter is capped at 80 steps and mapped as steps / 80, so step 20 gives 0.25. It is
        /// written to every slot so that whichever instance plays next has the new pitch.
        /// </summary>
        public void IncScorePickupPitch()
        {
            if (scorePickupPitch < 80)
            {
                scorePickupPitch++;

                for (int i = 0; i < SIZE_SOUND_BUF; i++)
                    arrSiScorePickup[i].Pitch = scorePickupPitch / 80;
            }

        }

        public void IncBoostPickupPitch()
        {
            if (boostPickupPitch < 80)
            {
                boostPickupPitch++;

                for (int i = 0; i < SIZE_SOUND_BUF; i++)
                    arrSiBoostPickup[i].Pitch = boostPickupPitch / 80;
            }

        }

        public void PlayScorePickupSound()
        {

            // For example, after 13 plays the counter is 13, so slot 13 % 10 = 3 plays, and the
            // counter then moves on to 14.
            arrSiScorePickup[ciScorePickup % SIZE_SOUND_BUF].Play();

            ciScorePickup++;
        }

        public void PlayBoostPickupSound()
        {

            arrSiBoostPickup[ciBoostPickup % SIZE_SOUND_BUF].Play();

            ciBoostPickup++;
        }

        public void ResetCollectBonusPitch()
        {
            collectBonusPitch = 0;
        }

        public void IncCollectBonusPitch()
        {
            if (collectBonusPitch < 4) { collectBonusPitch++; }
        }

        public void PlayCollectBonusSound()
        {
            Cue collectBonusCue = soundBank.GetCue("collect_bonus");
            collectBonusCue.SetVariable("CollectBonusPitch", collectBonusPitch);
            PlayCue(collectBonusCue);
        }

        public void PlayPlayerSkidSound()
        {
            arrSiSkid[ciSkid % SIZE_SOUND_BUF].Play();

            ciSkid++;
        }

        public void PlayNearMissSound()
        {
            // Next(100) returns 0 to 99, so each of the two cues has a 50 in 100 chance.
            int i = Game1.rnd.Next(100);
            if (i >= 50) { PlayCue("woohoo"); } else { PlayCue("woohoo2"); };

        }

        public void PlayCheckpointSound()
        {
            PlayCue("checkpoint");
        }

        public void PlayCleanPassBonusSound()
        {
            PlayCue("cleanpassbonus");
        }

        public void PlayCleanStageSound()
        {
            PlayCue("cleanstage");
        }

        public void PlayApplauseSound()
        {
            PlayCue("applause_short");
        }

        public void PlayBoostReadySound()
        {
            PlayCue("boost_ready");
        }

        public void PlayYeahSound()
        {
            int i = Game1.rnd.Next(100);
            if (i >= 50) { siYeah.Play(); } else { siYeah2.Play(); }
        }

        public void PlayPlayerStartBoostSound()
        {
            PlayYeahSound();
            PlayCue("longfart2");
        }

        public void PlayPlayerStopBoostSound()
        {
            PlayCue("shortfart");
        }

        public void PlayPlayerJumpSound()
        {
            siJump.Play();
        }

        public void PlayPlayerLandSound()
        {
            arrSiLand[ciLand % SIZE_SOUND_BUF].Play();

            ciLand++;
        }

        public void PlayPlayerHitCarSound()
        {
            arrSiCrash[ciCrash % SIZE_SOUND_BUF].Play();

            ciCrash++;
        }

        public void PlayCountDownSound()
        {
            PlayCue("countdown");
        }

        public void PlayCountDownLongSound()
        {
            PlayCue("shortfart");
        }


        public void PlaySpecialPickupSound()
        {
            PlayCue("special_pickup");
        }

        public void PlaySpecialAppearSound()
        {
            PlayCue("special_appear");
        }

        public void PlayMenuSelectedChangedSound()
        {
            PlayCue("menuselectchanged");
        }

        public void PlayMenuSelectedOptionSound()
        {
            PlayCue("menuclick");
        }

        public void PlayMessageBoxAcceptedSound()
        {
            PlayCue("menuclick");
        }

        public void PlayMessageBoxCancelledSound()
        {
            PlayCue("menuclick");
        }

        public void PlayHighScoreSound()
        {
            PlayCue("highscore");
        }

        public void PlayGoSound()
        {
            PlayCue("go");
        }

        public void PlayCraigDavidSound()
        {
            if (Guide.IsTrialMode) { return; } //mute sound in trial to avoid angry madman tone. Instead leave enough time before trial endit to offer a buy option...

            // Next(4) returns 0 to 3, so each of the four cues is equally likely, and the default
            // branch covers 3.
            switch (Game1.rnd.Next(4))
            {
                case 0: PlayCue("craigdavid1"); break;
                case 1: PlayCue("craigdavid2"); break;
                case 2: PlayCue("craigdavid3"); break;
                default: PlayCue("craigdavid4"); break;
            }
        }

        public void PlayPopOutAlienSound()
        {
        }

        /// <summary>
        /// The XACT engine has to be updated regularly for cue playback, variable changes and
        /// category volume changes to take effect.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            audioEngine.Update();
        }

        /// <summary>
        /// Only the motor and the gameplay music are stopped here; menu, bonus, UFO and power-up
        /// ball cues keep running.
        /// </summary>
        public void StopAllSounds()
        {

            StopPlayerMotorSound();
            StopGameplayMusicAsAuthored();
        }

        /// <summary>
        /// Only the motor cue is paused, and ResumeAllSounds likewise resumes only the motor.
        /// </summary>
        public void PauseAllSounds()
        {
            PausePlayerMotorSound();
        }

        public void ResumeAllSounds()
        {
            ResumePlayerMotorSound();
        }
    }
}
