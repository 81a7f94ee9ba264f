// Stand-in servers: the accounts that the register service creates, kept while the process runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandIn
{
    public class Account
    {
        public string Name;
        public string Password;
        public string Email;
        public string Birthday;
        public bool EmailBan;
        public int Sticker;
        public bool AllowedToSpin;
        public readonly List<string> Friends = new List<string>();
        public readonly List<string> Ignores = new List<string>();
    }

    /// <summary>One player's figures in one finished game, as a game server tracked them.</summary>
    public class GameResult
    {
        public string Name;
        public int Points;
        public int Money;
        public int Stage;
        public bool Won;
        public DateTime Finished = DateTime.Now;
        /// <summary>A tutorial bonus of Points, not a game.</summary>
        public bool Tutorial;
    }

    public class Accounts
    {
        /// <summary>The games that the stand-in game servers finished, and the tutorial bonuses.</summary>
        public readonly List<GameResult> Results = new List<GameResult>();

        private readonly Dictionary<string, Account> byName = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Null when made, else the reason it was refused.</summary>
        public string Register(string name, string password, string email, string birthday)
        {
            lock (this)
            {
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password)) return "A name and a password are needed";
                if (byName.ContainsKey(name)) return "The name " + name + " is already taken";
                // a new account has one spin of the prize wheel
                byName[name] = new Account { Name = name, Password = password, Email = email, Birthday = birthday, AllowedToSpin = true };
                return null;
            }
        }

        public Account Find(string name)
        {
            lock (this)
            {
                Account a;
                return name != null && byName.TryGetValue(name, out a) ? a : null;
            }
        }

        public List<Account> All()
        {
            lock (this) return byName.Values.ToList();
        }
    }
}
