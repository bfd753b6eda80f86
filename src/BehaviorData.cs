using System.Collections.Generic;

namespace SolsaVo
{
    /// <summary>
    /// One step of the guide: for each of its lines the animation, the time, the text, the sprite
    /// and the 3D object, then the answer options, the good option and whether Rita shows. The
    /// tutorial guide reads it through the *T getters, the dialogue guide through the others.
    /// </summary>
    public class BehaviorData
    {
        private List<string> animations = new List<string>();
        private List<float> durations = new List<float>();
        private List<string> texts = new List<string>();
        private bool hasAnswer;
        private List<string> options = new List<string>();
        private int goodOption;
        private List<string> sprites = new List<string>();
        private List<string> tresD = new List<string>();
        private string rita;

        public BehaviorData()
        {
        }

        public void createBehaviorDataT(List<string> animations, List<float> durations, List<string> texts, bool hasAnswer, List<string> options, int goodOption, List<string> sprites, List<string> tresD, string rita)
        {
            this.animations = animations;
            this.durations = durations;
            this.texts = texts;
            this.hasAnswer = hasAnswer;
            this.options = options;
            this.goodOption = goodOption;
            this.sprites = sprites;
            this.tresD = tresD;
            this.rita = rita;
        }

        public List<string> getAnimationT() { return animations; }
        public List<float> getDurationT() { return durations; }
        public List<string> getTextT() { return texts; }
        public List<string> getOptionsT() { return options; }
        public List<string> getSpriteT() { return sprites; }

        public List<string> getAnimation() { return animations; }
        public List<float> getDuration() { return durations; }
        public List<string> getText() { return texts; }
        public List<string> getOptions() { return options; }
        public List<string> getSprite() { return sprites; }
        public List<string> gettresD() { return tresD; }
        public bool getHasAnswer() { return hasAnswer; }
        public int getGoodOption() { return goodOption; }
        public string getrita() { return rita; }

        /// <summary>The line shown again after a wrong answer: the step's first line, the question.</summary>
        public string getRetry() { return texts[0]; }
    }
}
