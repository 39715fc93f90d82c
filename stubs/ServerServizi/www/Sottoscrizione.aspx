<html><body><p>Supplementary services of IP via Email: subscribe to keep the * e-mail service after the 2-month trial.</p></body></html>
