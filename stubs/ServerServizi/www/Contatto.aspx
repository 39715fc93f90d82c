<html><body><p>Contact the support of IP via Email (stand-in page).</p></body></html>
