namespace I2.Loc
{
    /// <summary>
    /// The terms the scripts read, each translated into the current language.
    /// </summary>
    public static class ScriptLocalization
    {
        public static string bullet
        {
            get { return LocalizationManager.GetTranslation("bullet"); }
        }

        public static string buy_coin_complete
        {
            get { return LocalizationManager.GetTranslation("buy_coin_complete"); }
        }

        public static string buy_iap_fail
        {
            get { return LocalizationManager.GetTranslation("buy_iap_fail"); }
        }

        public static string buy_remove_ads_and_bullet_complete
        {
            get { return LocalizationManager.GetTranslation("buy_remove_ads_and_bullet_complete"); }
        }

        public static string buy_remove_ads_and_power_complete
        {
            get { return LocalizationManager.GetTranslation("buy_remove_ads_and_power_complete"); }
        }

        public static string buy_remove_ads_complete
        {
            get { return LocalizationManager.GetTranslation("buy_remove_ads_complete"); }
        }

        public static string coins
        {
            get { return LocalizationManager.GetTranslation("coins"); }
        }

        public static string comming_soon_in_few_day
        {
            get { return LocalizationManager.GetTranslation("comming_soon_in_few_day"); }
        }

        public static string free_watch_video
        {
            get { return LocalizationManager.GetTranslation("free_watch_video"); }
        }

        public static string get_bullet_from_video_reward
        {
            get { return LocalizationManager.GetTranslation("get_bullet_from_video_reward"); }
        }

        public static string get_coin_from_video_reward
        {
            get { return LocalizationManager.GetTranslation("get_coin_from_video_reward"); }
        }

        public static string get_power_from_video_reward
        {
            get { return LocalizationManager.GetTranslation("get_power_from_video_reward"); }
        }

        public static string get_reward_fail
        {
            get { return LocalizationManager.GetTranslation("get_reward_fail"); }
        }

        public static string get_show_hidden_block_from_video_reward
        {
            get { return LocalizationManager.GetTranslation("get_show_hidden_block_from_video_reward"); }
        }

        public static string invalid_name_content
        {
            get { return LocalizationManager.GetTranslation("invalid_name_content"); }
        }

        public static string not_enough_coin
        {
            get { return LocalizationManager.GetTranslation("not_enough_coin"); }
        }

        public static string num_more_times
        {
            get { return LocalizationManager.GetTranslation("num_more_times"); }
        }

        public static string num_video_watched
        {
            get { return LocalizationManager.GetTranslation("num_video_watched"); }
        }

        public static string power
        {
            get { return LocalizationManager.GetTranslation("power"); }
        }

        public static string quit_game_confirm
        {
            get { return LocalizationManager.GetTranslation("quit_game_confirm"); }
        }

        public static string remove_ads
        {
            get { return LocalizationManager.GetTranslation("remove_ads"); }
        }

        public static string remove_ads_and_bullet
        {
            get { return LocalizationManager.GetTranslation("remove_ads_and_bullet"); }
        }

        public static string remove_ads_and_power
        {
            get { return LocalizationManager.GetTranslation("remove_ads_and_power"); }
        }

        public static string show_hidden_block
        {
            get { return LocalizationManager.GetTranslation("show_hidden_block"); }
        }

        public static string successfully
        {
            get { return LocalizationManager.GetTranslation("successfully"); }
        }

        public static string thank_for_rating
        {
            get { return LocalizationManager.GetTranslation("thank_for_rating"); }
        }

        public static string timeout
        {
            get { return LocalizationManager.GetTranslation("timeout"); }
        }

        public static string watch_video
        {
            get { return LocalizationManager.GetTranslation("watch_video"); }
        }

        public static string watch_video_success_and_need_watch_more
        {
            get { return LocalizationManager.GetTranslation("watch_video_success_and_need_watch_more"); }
        }

        public static string you_died
        {
            get { return LocalizationManager.GetTranslation("you_died"); }
        }

        public static string you_get_coin
        {
            get { return LocalizationManager.GetTranslation("you_get_coin"); }
        }
    }
}
