/*
 * Plain data holder of eleven properties; czyjb is an int and all the others are strings.
 */
using System;

namespace DataModels
{
    public class loginCzy
    {
        public string czyid { get; set; }
        /// <summary>
        /// czyjb and czyjbmc sit side by side, but nothing keeps them in step.
        /// </summary>
        public int czyjb { get; set; }
        public string czyjbmc { get; set; }
        public string dqid { get; set; }
        public string dwid { get; set; }
        public string dwmc { get; set; }
        public string ksid { get; set; }
        public string ksmc { get; set; }
        public string ryid { get; set; }
        public string xm { get; set; }
        public string yhid { get; set; }
    }
}
